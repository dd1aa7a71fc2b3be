/*
 * Static helpers for dynamic numbers. One sets the culling shader properties on every material
 * under an object. The others read the dynamic-number configuration JSON from StreamingAssets and
 * wrap a number's text style as a text item.
 */
using System.IO;
using DG.Tweening;
using Newtonsoft.Json;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;

namespace PriviZo.DynamicNumber {
    public class DynamicNumberUtility {
        public static void CullingGameObject(GameObject obj, bool up2Down, float ratio) {
            // A null object gives a null array, so the call does nothing.
            MeshRenderer[] meshRenderers = obj?.GetComponentsInChildren<MeshRenderer>();
            if (meshRenderers != null) {
                for (int i = 0; i < meshRenderers.Length; i++) {
                    // Renderer.materials returns per-renderer material instances, so the values
                    // set here affect only this object.
                    Material[] materials = meshRenderers[i].materials;
                    for (int j = 0; j < materials.Length; j++) {
                        if (materials[j] != null) {
                            // Each property is set only on materials whose shader declares it.
                            // up2Down maps to 1, and its opposite to −1.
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

        public static string JsonPath {
            get { return Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/DynamicNumber/DynamicNumber.json"); }
        }

        /// <summary>
        /// The dynamic numbers offered for insertion; null when the config is missing.
        /// </summary>
        public static DynamicNumberJson GetJson() {
            if (!File.Exists(JsonPath)) {
                return null;
            }
            // Reads the whole file synchronously; malformed JSON makes Json.NET throw here.
            return JsonConvert.DeserializeObject<DynamicNumberJson>(File.ReadAllText(JsonPath));
        }

        /// <summary>
        /// A text item carrying the number's text styling, so the text format tools can edit it.
        /// </summary>
        public static ItemText ConvertToItemText(ItemDynamicNumber item) {
            ItemDataText data = new ItemDataText();
            // The number's TextInfo is cloned before copying, so the new text item gets its own
            // style object.
            data.CopyFrom((PriviZo.FlyingText3D.TextInfo)item.ItemData.numberData.textInfo.Clone());
            return new ItemText(data);
        }
    }
}
