using System;
using UnityEngine.Events;

namespace EltaTix
{
    [Serializable]
    public class UnityEventInt : UnityEvent<int>
    {
    }
}
