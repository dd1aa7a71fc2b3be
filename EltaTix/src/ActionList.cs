/*
 * Holds a root GameObject and destroys it immediately when the holder is disposed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace EltaTix
{
    public class ActionList: IDisposable
    {
        public GameObject Root { get; set; }

        public void Dispose()
        {
            GameObject.DestroyImmediate(Root);
        }
    }
}
