// Stand-in for BasicOperation (the editor's operation library): the selection after it changed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BasicOperation
{
    public class SelectionEventArgs : EventArgs
    {
        public List<GameObject> selectedObjects;
    }
}
