using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// A fade animation on an item: the item's object and the graphics the fade drives, which
    /// handlers add to or take out of.
    /// </summary>
    public class OnFadeEventArgs : EventArgs
    {
        public GameObject Target { get; set; }

        public List<Graphic> ListGraphics { get; set; }
    }
}
