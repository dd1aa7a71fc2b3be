/*
 * Makes the caustic source by running a user material over a fixed texture every frame, passing
 * Time.time as _time. Each GetTexture call destroys the previous frame's RenderTexture and creates
 * a fresh one at the texture's size. Missing material or texture returns null, so the base class
 * keeps its last published caustics.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;
namespace OceanEffect
{
public class CausticsProjectorWithMaterial : CausticsProjectorBase {
    
    public Texture2D texture;
    public Material material;

    private RenderTexture _rt;
    private RenderTexture _frameRt;

    protected override void Awake()
    {
        base.Awake();
        if (texture != null)
        {
            _rt = new RenderTexture(texture.width, texture.height, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        }
        else
        {
            _rt = new RenderTexture(512, 512, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        }
        _rt.hideFlags = HideFlags.DontSave;
        _rt.wrapMode = TextureWrapMode.Repeat;
    }
    protected override Texture GetTexture()
    {
        if (material == null || texture == null)
            return null;

        // The base class blits the returned target into its own temporary texture in the same
        // Update. That makes last frame's target safe to destroy now.
        if (_frameRt != null)
            Destroy(_frameRt);
        var result = new RenderTexture(texture.width, texture.height, 24);
        _frameRt = result;
        {
            material.SetFloat("_time", Time.time);
            Graphics.Blit(texture, result, material);
        }

        result.wrapMode = TextureWrapMode.Repeat;
        return result;
    }

}

}
