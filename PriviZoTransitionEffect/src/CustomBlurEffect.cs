using System.Collections;
using PriviZo.AssetManagement;
using UnityEngine;

namespace PriviZo.TransitionEffect
{
    /// <summary>
    /// Full-screen blur that rises over EffectTime1, reports the middle at its peak, and falls back
    /// over EffectTime2.
    /// </summary>
    public class CustomBlurEffect : EffectBase
    {
        public float Level = 5f;
        public float EffectTime1 = .35f;
        public float EffectTime2 = .35f;

        private float _timer = 0;

        void Awake()
        {
            if (_effectShader == null)
            {
                AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(EffectManager.DefaultAssetBundleFolder + EffectManager.ABPath);
                _effectShader = ab.LoadAsset<Shader>("Assets/Resources/Shaders/TransitionEffect/Blur.shader");
            }
        }

        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            if (_effectShader != null)
            {
                material.SetFloat("_BlurSize", _progress * Level);
                Graphics.Blit(sourceTexture, destTexture, material);
            }
            else
            {
                Graphics.Blit(sourceTexture, destTexture);
            }
        }

        public override void Play(bool back = false)
        {
            // Moving back runs every step BackSpeedRate times longer, so the effect ends sooner.
            _timeStep = back ? Time.fixedDeltaTime * EffectManager.BackSpeedRate : Time.fixedDeltaTime;
            base.Play(back);
        }

        public override IEnumerator StartEffectAnim()
        {
            _timer = 0;
            _progress = 0;
            while (_timer < EffectTime1)
            {
                _timer += _timeStep;
                _progress = Mathf.Min(1f, _timer / EffectTime1);
                yield return new WaitForFixedUpdate();
            }

            if (OnEffectMiddle != null)
            {
                OnEffectMiddle();
            }

            while (_timer < EffectTime1 + EffectTime2)
            {
                _timer += _timeStep;
                _progress = Mathf.Max(0f, _progress - _timeStep / EffectTime2);
                yield return new WaitForFixedUpdate();
            }

            if (OnEffectComplete != null)
            {
                OnEffectComplete();
            }
            Release();
        }
    }
}
