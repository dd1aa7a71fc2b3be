/*
 * Keeps the current selection highlight as a singleton. Select first finds or adds a
 * HighlightingRenderer on the main camera, then drops the previous selection when clearAll is
 * true. A UI Graphic target gets its material swapped for an outline-shader material, and any
 * other target gets a flashing Highlighter component. Both kinds are recorded in lists that Clear
 * empties, so passing clearAll false adds to the selection instead of replacing it.
 */
using System.Collections.Generic;
using HighlightingSystem;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 选中工具
    /// </summary>
    public class SelectedEffMgr : SingletonBase<SelectedEffMgr>
    {
        private HighlightingRenderer highlightRenderer;
        private List<Highlighter> selectedHighlighters = new List<Highlighter>();
        private List<GameObject> mlistSpriteHighLightObj = new List<GameObject>();

        public void Select(GameObject target, bool clearAll = true)
        {
            //首先必须找到渲染组件， 这个就放在主摄像机上
            if (highlightRenderer == null)
            {
                // Camera.main must return a camera on the first call; after that the renderer is
                // cached and not looked up again.
                Camera camera = Camera.main;
                highlightRenderer = camera.GetComponent<HighlightingRenderer>();
                if (highlightRenderer == null)
                {
                    highlightRenderer = camera.gameObject.AddComponent<HighlightingRenderer>();
                    if(highlightRenderer == null)
                    {
                        return;
                    }
                    // These blur values are set only on a renderer added here; one already on the
                    // camera keeps its own settings.
                    highlightRenderer.blurMinSpread = .65f;
                    highlightRenderer.blurSpread = .3f;
                    highlightRenderer.blurIntensity = .4f;
                }
            }

            if (clearAll)
            {
                Clear();
            }//重画选中 
            // A null target turns the renderer off even when clearAll is false, which hides the
            // highlighters that stay in the list.
            if (target == null)
            {
                highlightRenderer.enabled = false;
                return;
            }

            //uguiimage静态图片
            if(target.GetComponent<Graphic>() != null)
            {
                SelectSpriteItem(target, clearAll);
                return;
            }

            // Each call adds a new component, and Clear later destroys exactly the ones recorded
            // here.
            Highlighter hl = target.AddComponent<Highlighter>();
            if (hl == null) return;
            highlightRenderer.enabled = true;
            hl.SeeThroughOn();
            hl.FlashingOn(Color.yellow, new Color(0.9f, 0.55f, 0.12f, 1), 0.3f);
            selectedHighlighters.Add(hl);
        }

        private void SelectSpriteItem(GameObject target, bool clearAll = true)
        {
            if(target == null)
            {
                return;
            }

            if (clearAll)
            {
                ClearSpriteHighLight();
            }

            Material material = null;
            // A material already using the outline shader is reused and edited in place; otherwise
            // a new one is made.
            if(target.GetComponent<Graphic>().material.shader.name == "Custom/SpriteOutline")
            {
                material = target.GetComponent<Graphic>().material;
            }
            else
            {
                material = new Material(Shader.Find("Custom/SpriteOutline"));
            }

            float height = target.GetComponent<Graphic>().rectTransform.rect.height;
            float width = target.GetComponent<Graphic>().rectTransform.rect.width;

            material.SetFloat("_Height",height);
            material.SetFloat("_Width", width);
            material.SetColor("_Color",Color.red);
            material.name = "HighLighting";

            target.GetComponent<Graphic>().material = material;
            mlistSpriteHighLightObj.Add(target);
        }

        private void ClearSpriteHighLight()
        {
            // Previous materials are not stored, so every cleared Graphic gets this one new white
            // UI/Default material, shared among them.
            Material defaultMaterial = new Material(Shader.Find("UI/Default"));
            defaultMaterial.color = Color.white;
            for (int i = 0; i < mlistSpriteHighLightObj.Count;i++)
            {
                mlistSpriteHighLightObj[i].GetComponent<Graphic>().material = defaultMaterial;
            }
            mlistSpriteHighLightObj.Clear();
        }

        public void Clear()
        {
            while (selectedHighlighters.Count > 0)
            {
                Highlighter h = selectedHighlighters[0];
                selectedHighlighters.RemoveAt(0);
                // DestroyImmediate removes the component at once, so a following Select in the
                // same frame starts from a clean target.
                GameObject.DestroyImmediate(h);
            }

            ClearSpriteHighLight();
        }
    }
}
