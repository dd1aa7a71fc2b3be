using Autofac;
using BasicOperation;
using ND.RelationTree.Command;
using Nd.Tools.PPTTools;
using GalroRo;
using PriviZo;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.GroupData;
using PriviZo.InputEvent;
using PriviZo.Item3DModel;
using PriviZo.ItemTransformComponent;
using UniRx;
using UnityEngine.Events;


namespace EltaTix
{
    /// <summary>
    /// Base dialog type for model dialogs; it adds nothing to DlgFocusable.
    /// </summary>
    public class DlgModelBase:DlgFocusable
    {

    }
}
