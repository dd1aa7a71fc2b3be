/*
 * Hit tests for math items that treat every point and every selection box as selecting the item,
 * leaving the world point at zero; all other behavior comes from PPTMouseEventHandler.
 */
using UnityEngine;
using BasicOperation;
using _3DPPT_IMAGE;
using Autofac;
using PriviZo.ItemCut;
using PriviZo.DataProvider.BaseData;
using Newtonsoft.Json;
using GalroRo;
using UnityEngine.EventSystems;
using SylaTec;
using EltaTix;

namespace EltaTix
{
    internal class ItemMathHandler : PPTMouseEventHandler
    {
        public override bool IsGameObjectSelected(Vector3 screenPoint, Camera selectCam, out Vector3 selectionWorldPoint, bool bPreciseInterSect = false)
        {
            selectionWorldPoint = Vector3.zero;
            return true;
        }
        public override bool IsGameObjectSelectedInBox(Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            return true;
        }
    }
}
