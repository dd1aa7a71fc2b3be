using DG.Tweening;
using UnityEngine;

namespace PriviZo.DynamicNumber {
    class DynamicNumberUtility {
        /// <summary>
        /// Sets the culling ratio and direction on every material that has those properties.
        /// up2Down true maps to 1 and false to -1.
        /// </summary>
        public static void CullingGameObject(GameObject obj, bool up2Down, float ratio) {
            MeshRenderer[] meshRenderers = obj?.GetComponentsInChildren<MeshRenderer>();
            if (meshRenderers != null) {
                for (int i = 0; i < meshRenderers.Length; i++) {
                    // The materials property returns per-renderer copies, so each object is culled
                    // on its own at the cost of creating new material instances.
                    Material[] materials = meshRenderers[i].materials;
                    for (int j = 0; j < materials.Length; j++) {
                        if (materials[j] != null) {
                            if (materials[j].HasProperty(CullingRatio)) {
                                materials[j].SetFloat(CullingRatio, ratio);
                            }
                            if (materials[j].HasProperty(CullingDirection)) {
                                materials[j].SetFloat(CullingDirection, up2Down ? 1 : -1);
                            }
                        }
                    }
                }
            }
        }

        public const string CullingRatio = "_CullingRatio";
        public const string CullingDirection = "_CullingDirection";
        public const string MainTex = "_MainTex";
    }
}
