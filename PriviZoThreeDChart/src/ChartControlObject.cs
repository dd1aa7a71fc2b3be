/*
 * Shows drag direction by setting the emission of two arrow meshes: one arrow glows amber while
 * the other is cleared, or both are cleared. The _EMISSION keyword is switched on or off to match
 * the colour that was set.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    public class ChartControlObject : MonoBehaviour
    {
        #region 字段
        [SerializeField]
        private GameObject _upArrow;

        [SerializeField]
        private GameObject _downArrow;
        #endregion
        #region 方法

        public void HighlightUpArrow()
        {
            Hightlight(_upArrow);
            ClearHighlight(_downArrow);
        }

        public void HighlightDownArrow()
        {
            Hightlight(_downArrow);
            ClearHighlight(_upArrow);
        }

        public void ClearAll()
        {
            ClearHighlight(_upArrow);
            ClearHighlight(_downArrow);
        }

        private void Hightlight(GameObject obj)
        {
            MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
            // Reading renderer.material gives this renderer its own material instance, so only
            // this arrow glows.
            renderer.material.SetColor("_EmissionColor", new Color32(191, 144, 0, 255));

            // The colour is read back, and the keyword is enabled only when its brightest channel
            // is above the threshold in ShouldEmissionBeEnabled; the amber set here passes that
            // test.
            if (ShouldEmissionBeEnabled(renderer.material.GetColor("_EmissionColor")))
            {
                renderer.material.EnableKeyword("_EMISSION");
            }
            else
            {
                renderer.material.DisableKeyword("_EMISSION");
            }
        }

        private static bool ShouldEmissionBeEnabled(Color color)
        {
            return color.maxColorComponent > 0.00039215686f;
        }

        private void ClearHighlight(GameObject obj)
        {
            MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
            // Black has every channel at zero and fails the threshold, so the keyword is always
            // disabled here.
            renderer.material.SetColor("_EmissionColor", Color.black);

            if (ShouldEmissionBeEnabled(renderer.material.GetColor("_EmissionColor")))
            {
                renderer.material.EnableKeyword("_EMISSION");
            }
            else
            {
                renderer.material.DisableKeyword("_EMISSION");
            }
        }
        #endregion
    }
}
