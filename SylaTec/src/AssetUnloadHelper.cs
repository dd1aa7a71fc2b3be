/*
 * Coalesces unload requests. The static UnloadUnusedAssets only bumps a locked counter. An
 * instance's Update then starts a coroutine that waits half a second, zeroes the counter and calls
 * Resources.UnloadUnusedAssets once, so all requests in that window share one unload.
 */
using System.Collections;
using UnityEngine;

namespace SylaTec
{
    public class AssetUnloadHelper : MonoBehaviour
    {
        private static object locker = new object();

        private static int unloadAssetInvokCount = 0;

        private bool isDoingUnloadAssets = false;

        private void Update()
        {
            // The flag keeps a second coroutine from starting while the first is still waiting.
            if (unloadAssetInvokCount > 0 && !isDoingUnloadAssets)
            {
                StartCoroutine(DoUnloadAssets());
            }
        }

        public static void UnloadUnusedAssets()
        {
            lock (locker)
            {
                unloadAssetInvokCount++;
            }
        }

        private IEnumerator DoUnloadAssets()
        {
            //标记正在执行卸载
            isDoingUnloadAssets = true;
            yield return new WaitForSeconds(.5f);
            lock (locker)
            {
                //重置计数器
                unloadAssetInvokCount = 0;
            }
            Resources.UnloadUnusedAssets();
            //标记执行完成
            isDoingUnloadAssets = false;
        }
    }
}
