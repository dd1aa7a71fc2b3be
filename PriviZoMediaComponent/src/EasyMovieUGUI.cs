/*
 * A raw-image UI element that can show a blurred copy of its texture in place of the texture
 * itself. Each read of mainTexture takes the base texture and, when BlurEffect is set, copies it
 * into a cached temporary render texture. It then runs a VBlurOptimized component on that copy and
 * returns the copy. The component is found on or added to the same GameObject. Turning the flag
 * off, or destroying the element, releases the cached texture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.MediaComponent
{
    public class EasyMovieUGUI : RawImage {

        VBlurOptimized _blur = null;

        [SerializeField]
        private bool _blurEffect = false;
        public bool BlurEffect
        {
            get { return _blurEffect; }
            set
            {
                _blurEffect = value;
                // Marking the material dirty makes UGUI rebuild it and read mainTexture again, so
                // the new flag takes effect.
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// Cached blur target, sized like the last source texture. It is released here on a size
        /// change, when blur is off, or on destroy.
        /// </summary>
        RenderTexture _source = null;
        
        public override Texture mainTexture
        {
            get
            {
                Texture tex = null;
                tex = base.mainTexture;
                ApplyBlurEffect(this.gameObject, ref tex);
                return tex;
            }
        }

        private void ApplyBlurEffect(GameObject obj, ref Texture tex)
        {
            if (_blur == null)
            {
                _blur = obj.GetComponent<VBlurOptimized>();
            }
            if (BlurEffect && tex != null)
            {
                if (_blur == null)
                {
                    _blur = obj.AddComponent<VBlurOptimized>();
                    _blur.blurShader = Shader.Find("FastBlur");
                }
                if (_source != null)
                {
                    // A new source size needs a new target. For example, a 1280x720 target is
                    // freed when a 1920x1080 texture arrives.
                    if (_source.width != tex.width || _source.height != tex.height)
                    {
                        RenderTexture.ReleaseTemporary(_source);
                        _source = null;
                    }
                }
                if (_source == null)
                {
                    _source = RenderTexture.GetTemporary(tex.width, tex.height);
                }

                // The blur runs on the copy, so the base texture stays unchanged.
                Graphics.Blit(tex, _source);
                _blur.OnEffect(_source);
                tex = _source;
            }
            else if (_source != null)
            {
                // With blur off or no texture, tex is left as the base texture, and the cached
                // target is freed.
                RenderTexture.ReleaseTemporary(_source);
                _source = null;
            }
        }

        protected override void OnDestroy()
        {
            if (_source != null)
            {
                RenderTexture.ReleaseTemporary(_source);
                _source = null;
            }
            base.OnDestroy();
        }
    }
}
