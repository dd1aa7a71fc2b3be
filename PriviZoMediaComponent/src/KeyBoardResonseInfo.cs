using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// The keys held down together when a shortcut is raised.
    /// </summary>
    public struct KeyBoardResonseInfo
    {
        public List<KeyCode> keys;
    }
}
