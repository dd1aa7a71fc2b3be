/*
 * Plays a two-phase camera transition: a radial blur whose strength rises and then falls, plus a
 * fading pass that draws a target camera's image over the screen within its own time window.
 * StartEffectAnim redirects the target camera into a render texture and ramps _progress from 0 to
 * 1 over EffectTime1. It then raises OnEffectMiddle, ramps _progress back to 0 over EffectTime2,
 * raises OnEffectComplete and calls Release. Play also starts StartEffect2Anim alongside it, which
 * advances the fading material's _fThisTime. OnRenderImage reads _progress every frame to set the
 * blur strength, and the timing presets come from a static dictionary selected by EffectDatakey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriviZo.AssetManagement;

namespace PriviZo.TransitionEffect
{
    public class CustomRadialBlurEffect : EffectBase
    {
        /// <summary>
        /// Timing and strength preset, with times measured in effect time that advances by
        /// _timeStep on each fixed step.
        /// </summary>
        public class CustomRadialBlurEffectData
        {
            /// <summary>
            /// Blur strength at full progress; OnRenderImage multiplies it by _progress, so a Level
            /// of 10 at progress 0.5 gives the shader 5.
            /// </summary>
            public float Level = 10f;

            public float EffectTime1 = .35f;
            public float EffectTime2 = .35f;

            public float Effect2StratTime = .2f;
            public float Effect2EndTime = .6f;
        }

        /// <summary>
        /// Key of this instance's preset in the shared dictionary.
        /// </summary>
        private string _effectDatakey = EffectDataBaseKey;
        private const string EffectDataBaseKey = "base";
        /// <summary>
        /// Static, so every instance of this effect reads and writes the same presets.
        /// </summary>
        private static Dictionary<string, CustomRadialBlurEffectData> _effectDatas;

        public static Dictionary<string, CustomRadialBlurEffectData> EffectDatas
        {
            get
            {
                if (_effectDatas == null)
                {
                    // Assigns through the setter so the new dictionary also gets the base preset.
                    EffectDatas = new Dictionary<string, CustomRadialBlurEffectData>();
                }
                return _effectDatas;
            }
            set
            {
                _effectDatas = value;
                // Any non-null dictionary assigned here gets a default "base" entry if it lacks
                // one, so the fallback lookup has an entry to return.
                if (_effectDatas != null)
                {
                    if (!_effectDatas.ContainsKey(EffectDataBaseKey))
                    {
                        _effectDatas.Add(EffectDataBaseKey, new CustomRadialBlurEffectData());
                    }
                }
            }
        }
        private float _timer = 0;
        private float _timer2 = 0;
        private Shader _effectShader2;

        /// <summary>
        /// Holds the target camera's output; StartEffectAnim creates it and OnRenderImage reads it
        /// as the fading pass input.
        /// </summary>
        private RenderTexture _renderTexture;

        [SerializeField]
        private Camera _targetCam;

        public Camera TargetCam
        {
            get
            {
                return _targetCam;
            }

            set
            {
                _targetCam = value;
            }
        }

        [SerializeField]
        protected Material _effectMt2;

        public virtual Material Material2
        {
            get
            {
                if (_effectMt2 == null)
                {
                    // Built on first access from the fading shader loaded in Awake, and hidden and
                    // kept out of the saved scene.
                    _effectMt2 = new Material(_effectShader2);
                    _effectMt2.hideFlags = HideFlags.HideAndDontSave;
                }
                return _effectMt2;
            }
        }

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

        void Awake()
        {
            // Both shaders are loaded from the transition asset bundle only when no blur shader
            // was assigned, so a preassigned _effectShader also skips loading the fading shader.
            if (_effectShader == null)
            {
                string filePath = EffectManager.DefaultAssetBundleFolder + "/TransitionEffect/3dppt_transition.ab";

                AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(filePath);
                _effectShader = ab.LoadAsset<Shader>("Assets/Resources/Shaders/TransitionEffect/RadialBlur.shader");
                _effectShader2 = ab.LoadAsset<Shader>("Assets/Resources/Shaders/TransitionEffect/Fading.shader");
            }

            // Turns the component off where image effects are unsupported, so OnRenderImage is not
            // called.
            if (!SystemInfo.supportsImageEffects)
            {
                enabled = false;
                return;
            }
        }

        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            // When StartEffectAnim has not yet created the texture, a temporary one the size of
            // the source is used instead.
            if (_renderTexture == null)
            {
                _renderTexture = RenderTexture.GetTemporary(sourceTexture.width, sourceTexture.height);
            }

            // The fading material first draws the target camera's image onto the source, then the
            // blur material draws that combined image into the destination; otherwise only the
            // fading pass runs.
            if (_effectShader != null && material != null && _targetCam != null)
            {
                float level = Mathf.Max(0.0f, _progress * GetCustomRadialBlurEffectData(_effectDatakey).Level);
                material.SetFloat("_fSampleStrength", level);
                Graphics.Blit(_renderTexture, sourceTexture, Material2);
                Graphics.Blit(sourceTexture, destTexture, material);
            }
            else
            {
                Graphics.Blit(sourceTexture, destTexture, Material2);
            }
        }

        /// <summary>
        /// Destroys the blur material on disable; the material getter rebuilds it the next time it
        /// is read.
        /// </summary>
        void OnDisable()
        {
            if (_effectMt)
            {
                DestroyImmediate(_effectMt);
            }
        }

        public override void Play(bool back = false)
        {
            // _timeStep is set before base.Play starts StartEffectAnim because both animations
            // read it; playing back scales it by BackSpeedRate.
            _timeStep = back ? Time.fixedDeltaTime * EffectManager.BackSpeedRate : Time.fixedDeltaTime;

            base.Play(back);

            if (!gameObject.activeSelf)
            {
                return;
            }
            // Runs the fading pass alongside the blur animation that base.Play started.
            StartCoroutine(StartEffect2Anim());
        }

        public IEnumerator StartEffect2Anim()
        {
            _timer2 = 0;

            // Length of the fading window; with the defaults it is 0.6 - 0.2 = 0.4.
            float effectTime = GetCustomRadialBlurEffectData(_effectDatakey).Effect2EndTime - GetCustomRadialBlurEffectData(_effectDatakey).Effect2StratTime;
            Material2.SetFloat("_fTime", effectTime);
            Material2.SetFloat("_fThisTime", _timer2);

            yield return new WaitForSeconds( GetCustomRadialBlurEffectData(_effectDatakey).Effect2StratTime);

            // Advances by _timeStep on each fixed step and clamps at effectTime, so with a 0.02
            // step and a 0.4 window, _fThisTime reaches its end after 20 steps.
            while (_timer2 < effectTime)
            {
                _timer2 += _timeStep;
                if(_timer2 > effectTime)
                {
                    _timer2 = effectTime;
                }

                Material2.SetFloat("_fThisTime", _timer2);

                yield return new WaitForFixedUpdate();
            }
            // Writes the end value again so the shader ends on effectTime even when the loop body
            // never ran.
            Material2.SetFloat("_fThisTime", effectTime);
        }

        public override IEnumerator StartEffectAnim()
        {
            _timer = 0;
            _progress = 0;

            // Activates the target camera and redirects it into a new screen-sized texture with a
            // 24-bit depth buffer, which OnRenderImage then draws.
            _targetCam.gameObject.SetActive(true);

            _renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            _targetCam.targetTexture = _renderTexture;

            // Waits one frame before the effect is marked as playing.
            yield return null;

            _bPlay = true;

            while (_timer < GetCustomRadialBlurEffectData(_effectDatakey).EffectTime1)
            {
                _timer += _timeStep;
                // Phase one: progress rises linearly; with EffectTime1 0.35 and a 0.02 step, after
                // 10 steps the timer is 0.2 and progress is about 0.57.
                _progress = _timer /  GetCustomRadialBlurEffectData(_effectDatakey).EffectTime1;
                if ( _progress > 1.0f) _progress = 1.0f;

                yield return new WaitForFixedUpdate();
            }

            // Raised at peak blur, between the two phases.
            if (OnEffectMiddle != null)
            {
                OnEffectMiddle();
            }

            float effectTime = GetCustomRadialBlurEffectData(_effectDatakey).EffectTime2 + GetCustomRadialBlurEffectData(_effectDatakey).EffectTime1;

            // Phase two: _timer keeps counting up to EffectTime1 + EffectTime2, while progress
            // falls by step / EffectTime2 on each step and is clamped at 0.
            while (_timer < effectTime)
            {
                _timer += _timeStep;
                _progress -= _timeStep / GetCustomRadialBlurEffectData(_effectDatakey).EffectTime2;
                if (_timer > effectTime)
                {
                    _timer = effectTime;
                }

                if (_progress < 0) _progress = 0;

                yield return new WaitForSeconds( Time.fixedDeltaTime );
            }

            if (OnEffectComplete != null)
            {
                OnEffectComplete();
            }

            Release();
        }

        public override void Stop()
        {
            base.Stop();
            // The camera is cleared only after base.Stop has run Release, so Release can still
            // reset the camera's target texture.
            _targetCam = null;
        }

        public override void Release()
        {
            base.Release();
            // Without a camera, only the playing flag is cleared and the object stays active.
            if (_targetCam == null)
                return;
            if (_targetCam.targetTexture != null)
            {
                _targetCam.targetTexture.Release();
            }

            _targetCam.targetTexture = null;
            RenderTexture.active = null;

            // Deactivating the object makes later Play calls return early until it is active
            // again.
            gameObject.SetActive(false);
        }

        private CustomRadialBlurEffectData GetCustomRadialBlurEffectData(string key)
        {
            // A null, empty or unknown key falls back to the "base" preset.
            if (!string.IsNullOrEmpty(key) && EffectDatas.ContainsKey(key))
            {
                return EffectDatas[key];
            }
            else
            {
                return EffectDatas[EffectDataBaseKey];
            }
        }
    }
}
