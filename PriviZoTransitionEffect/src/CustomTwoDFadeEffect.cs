using System.Collections;
using System.Collections.Generic;
using PriviZo.AssetManagement;
using UnityEngine;

namespace PriviZo.TransitionEffect
{
    /// <summary>
    /// Fades the view out and in again: alpha falls from 1 to 0 over FadeTime, the middle is
    /// reported at black, and alpha rises back to 1. EffectDatakey keeps the transition's preset key.
    /// </summary>
    public class CustomTwoDFadeEffect : EffectBase
    {
        public float FadeTime = .35f;

        // One named preset: the fade out and the fade in each take FadeTime seconds.
        public class CustomTwoDFadeEffectData
        {
            public float FadeTime = .35f;
        }

        private const string EffectDataBaseKey = "base";
        private static Dictionary<string, CustomTwoDFadeEffectData> _effectDatas;

        // The presets by key (from the transition config); there is always a "base" one, which an unknown
        // key falls back to.
        public static Dictionary<string, CustomTwoDFadeEffectData> EffectDatas
        {
            get
            {
                if (_effectDatas == null)
                {
                    EffectDatas = new Dictionary<string, CustomTwoDFadeEffectData>();
                }
                return _effectDatas;
            }
            set
            {
                _effectDatas = value;
                if (_effectDatas != null && !_effectDatas.ContainsKey(EffectDataBaseKey))
                {
                    _effectDatas.Add(EffectDataBaseKey, new CustomTwoDFadeEffectData());
                }
            }
        }

        private float _timer = 0;
        private string _effectDatakey;
        private List<GameObject> _items = new List<GameObject>();

        public string EffectDatakey
        {
            get
            {
                return _effectDatakey;
            }

            set
            {
                _effectDatakey = value;
            }
        }

        public void SetItems(List<GameObject> items)
        {
            _items = items ?? new List<GameObject>();
        }

        void Awake()
        {
            if (_effectShader == null)
            {
                AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(EffectManager.DefaultAssetBundleFolder + EffectManager.ABPath);
                _effectShader = ab.LoadAsset<Shader>("Assets/Resources/Shaders/TransitionEffect/FadingEffect.shader");
            }
        }

        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            if (_effectShader != null)
            {
                material.SetFloat("_alpha", 1f - _progress);
                Graphics.Blit(sourceTexture, destTexture, material);
            }
            else
            {
                Graphics.Blit(sourceTexture, destTexture);
            }
        }

        public override void Play(bool back = false)
        {
            _timeStep = back ? Time.fixedDeltaTime * EffectManager.BackSpeedRate : Time.fixedDeltaTime;
            base.Play(back);
        }

        public override IEnumerator StartEffectAnim()
        {
            FadeTime = GetCustomTwoDFadeEffectData(_effectDatakey).FadeTime;
            _timer = 0;
            _progress = 0;
            while (_timer < FadeTime)
            {
                _timer += _timeStep;
                _progress = Mathf.Min(1f, _timer / FadeTime);
                yield return new WaitForFixedUpdate();
            }

            if (OnEffectMiddle != null)
            {
                OnEffectMiddle();
            }

            while (_timer < FadeTime * 2)
            {
                _timer += _timeStep;
                _progress = Mathf.Max(0f, _progress - _timeStep / FadeTime);
                yield return new WaitForFixedUpdate();
            }

            if (OnEffectComplete != null)
            {
                OnEffectComplete();
            }
            Release();
        }

        private CustomTwoDFadeEffectData GetCustomTwoDFadeEffectData(string key)
        {
            if (!string.IsNullOrEmpty(key) && EffectDatas.ContainsKey(key))
            {
                return EffectDatas[key];
            }
            return EffectDatas[EffectDataBaseKey];
        }
    }
}
