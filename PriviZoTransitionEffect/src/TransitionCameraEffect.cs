/*
 * Post-processing step that passes a render texture and a progress-driven alpha to a fading shader
 * from the transition asset bundle, then blits the camera image through it. Without a material the
 * image passes through unchanged.
 */
using UnityEngine;
using PriviZo.AssetManagement;

namespace PriviZo.TransitionEffect
{
    public class TransitionCameraEffect : MonoBehaviour
    {
        private Material _material;
        private Shader _shader;
        private float _progress;
        private float _alpha;

        /// <summary>
        /// Progress thresholds in ascending order: alpha goes from 1 to 0 across the fade-out pair,
        /// stays 0, then goes from 0 to 1 across the fade-in pair.
        /// </summary>
        public float _fadeOutStartProgress = 0.0f;//Fade out开始进度
        public float _fadeOutEndProgress = 0.2f;//Fade out结束进度
        public float _fadeInStartProgress = 0.7f;//Fade in开始进度
        public float _fadeInEndProgress = 0.9f;//Fade in结束进度
        private string _shaderPath = "Assets/Resources/Shaders/TransitionEffect/FadingEffect.shader";

        /// <summary>
        /// Reads the same bundle path that EffectManager uses, so DefaultAssetBundleFolder must be
        /// set before this component wakes.
        /// </summary>
        private void Awake()
        {

            string filePath = EffectManager.DefaultAssetBundleFolder + "/TransitionEffect/3dppt_transition.ab";
            var ab = AssetBundleLoader.Instance.LoadAssetBundle(filePath);
            _shader = ab.LoadAsset<Shader>(_shaderPath);
            _material = new Material(_shader);
        }




        /// <summary>
        /// With the default thresholds, progress 0.1 gives (0.2-0.1)/0.2 = 0.5, progress 0.5 gives
        /// 0, and progress 0.8 gives (0.8-0.7)/0.2 = 0.5. When a pair's bounds are equal, its
        /// division is never reached because an earlier test already covers that progress.
        /// </summary>
        public void SetProgress(float progress)
        {
            if (progress <= _fadeOutStartProgress)
            {
                _alpha = 1.0f;
            }
            else if (progress <= _fadeOutEndProgress)
            {
                _alpha = (_fadeOutEndProgress - progress) / (_fadeOutEndProgress - _fadeOutStartProgress);
            }
            else if (progress < _fadeInStartProgress)
            {
                _alpha = 0.0f;
            }
            else if (progress < _fadeInEndProgress)
            {
                _alpha = (progress - _fadeInStartProgress) / (_fadeInEndProgress - _fadeInStartProgress);
            }
            else
            {
                _alpha = 1.0f;
            }
        }

        public void SetRenderTexture(RenderTexture renderTexture)
        {
            if (_material != null) _material.SetTexture("_TargetTex", renderTexture);
        }



        private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            //设置shader属性
            if (_material != null)
            {
                _material.SetFloat("_alpha", _alpha);
                //替换效果
                Graphics.Blit(sourceTexture, destTexture, _material);
            }
            else
            {
                Graphics.Blit(sourceTexture, destTexture);
            }
        }
    }
}
