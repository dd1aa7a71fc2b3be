// Stand-in for BestHTTP (BestHTTP.dll): the hidden behaviour whose Update runs BestHTTP's main-thread queue
// on the engine's frame loop.
using UnityEngine;

namespace BestHTTP
{
    internal static partial class HTTPManager
    {
        private static HTTPUpdateDelegator updateDelegator;

        static partial void CreateUpdateDelegator()
        {
            if (updateDelegator)
                return;
            var go = new GameObject("HTTP Update Delegator");
            Object.DontDestroyOnLoad(go);
            updateDelegator = go.AddComponent<HTTPUpdateDelegator>();
        }
    }

    internal sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}
