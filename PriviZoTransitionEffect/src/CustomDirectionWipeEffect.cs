using System.Collections;
using PriviZo.AssetManagement;
using UnityEngine;

namespace PriviZo.TransitionEffect
{
    /// <summary>
    /// Wipes the target camera's view over the screen along a direction (an angle in radians)
    /// within EffectTime; the middle is reported halfway.
    /// </summary>
    public class CustomDirectionWipeEffect : EffectBase
    {
        public float EffectTime = .7f;

        private float _timer = 0;
        private float _direction = 0;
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

        void Awake()
        {
            if (_effectShader == null)
            {
                AssetBundle ab = AssetBundleLoader.Instance.LoadAssetBundle(EffectManager.DefaultAssetBundleFolder + EffectManager.ABPath);
                _effectShader = ab.LoadAsset<Shader>("Assets/Resources/Shaders/TransitionEffect/DirectionWipe.shader");
            }
        }

        public void SetMatDirection(float direction)
        {
            _direction = direction;
            material.SetFloat("_Direction", direction);
        }

        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            if (_effectShader != null && _renderTexture != null)
            {
                material.SetTexture("_TargetTex", _renderTexture);
                material.SetFloat("_Progress", _progress);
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
            _timer = 0;
            _progress = 0;
            bool middle = false;

            // The target camera draws into a texture that the wipe reveals.
            _renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
            _targetCam.gameObject.SetActive(true);
            _targetCam.targetTexture = _renderTexture;

            while (_timer < EffectTime)
            {
                _timer += _timeStep;
                _progress = Mathf.Min(1f, _timer / EffectTime);
                if (!middle && _progress >= 0.5f)
                {
                    middle = true;
                    if (OnEffectMiddle != null)
                    {
                        OnEffectMiddle();
                    }
                }
                yield return new WaitForFixedUpdate();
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
            _targetCam = null;
        }

        public override void Release()
        {
            base.Release();
            if (_targetCam == null)
                return;
            if (_targetCam.targetTexture != null)
            {
                _targetCam.targetTexture.Release();
            }
            _targetCam.targetTexture = null;
            _renderTexture = null;
        }
    }
}
