/*
 * Marker attribute with no members, allowed once per class and carrying no data.
 */
using System;
using UnityEngine;
using RallaTor.Scripts.Core;
using RallaTor.Scripts.Core.State;

namespace RallaTor.Scripts.ViewModel
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class WindowPopBackAttribute : Attribute {

    }
}
