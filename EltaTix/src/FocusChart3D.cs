/*
 * Declares FocusChart3D as a FocusItemText subtype adding nothing beyond a constructor that calls
 * the base.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using UnityEngine;
using PriviZo.UndoRedo;
using GalroRo;
using Autofac;
using SylaTec;

namespace EltaTix
{
    class FocusChart3D : FocusItemText
    {
        public FocusChart3D() : base()
        {

        }
    }
}
