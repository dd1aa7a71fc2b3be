/*
 * An empty class that derives from DlgFocusable and adds no members, so its behaviour is entirely
 * inherited.
 */
using Autofac;
using BasicOperation;
using GalroRo;
using PriviZo;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.InputEvent;
using UniRx;
using UnityEngine.Events;


namespace EltaTix
{
    public class DlgModelBase:DlgFocusable
    {

    }
}
