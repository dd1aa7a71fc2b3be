/*
 * Camera image effect that, once a target render texture is set, passes each frame through a
 * shader loaded from an asset bundle along with the current progress and that texture; otherwise
 * the frame is copied unchanged. SetProgress and SetRenderTexture only store values, which take
 * effect at the next render.
 */
using UnityEngine;
using PriviZo.TransitionEffect;

namespace SylaTec
{
    public class TransitionSmoothBg : MonoBehaviour
    {
        private Material _material;
        private Shader _shader;
        private float _progress;
        private RenderTexture _renderTexture;
        

        void Awake()
        {
            string path = EffectManager.DefaultAssetBundleFolder + "/TransitionEffect/3dppt_transition.ab";
            AssetBundle transitionAB = AssetBundleLoader.Instance.LoadAssetBundle(path);
            _shader = transitionAB.LoadAsset<Shader>("Assets/Resources/Shaders/TransitionEffect/SmoothChange.shader");
            _material = new Material(_shader);
        }

        public void SetProgress(float progress)
        {
            _progress = progress;
        }

        public void SetRenderTexture(RenderTexture renderTexture)
        {
            _renderTexture = renderTexture;
        }
        /// <summary>
        /// Unity calls this after the camera renders; progress and texture are pushed to the
        /// material every frame, so the latest stored values apply.
        /// </summary>
        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            if (_material != null && _renderTexture != null)
            {
                _material.SetFloat("_Progress", _progress);
                _material.SetTexture("_TargetTex", _renderTexture);
                Graphics.Blit(sourceTexture, destTexture, _material);
            }
            else
            {
                Graphics.Blit(sourceTexture, destTexture);
            }
        }

    }
}
