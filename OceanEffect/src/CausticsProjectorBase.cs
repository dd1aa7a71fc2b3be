/*
 * Publishes caustic projection state to all shaders once per frame. Awake must run first, because
 * it builds the blur material that Update needs. OnEnable and OnDisable switch the global
 * OCEAN_CAUSTIC keyword on and off. Update sets the projection matrices, colours and layer offsets
 * as shader globals. It then asks the subclass for a source texture and, when one comes back,
 * blurs it into a temporary RenderTexture published as Ocean_CausticTex. The previous
 * RenderTexture is released at that point, and OnDestroy releases the last one.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace OceanEffect
{
public abstract class CausticsProjectorBase : MonoBehaviour {

    public Shader shader;

    private RenderTexture _rt0;
    private RenderTexture _rt1;
    private RenderTexture _rt2;
    private Material _mat;

    /// <summary>
    /// Called once per Update. Returning null leaves the previously published Ocean_CausticTex in
    /// place.
    /// </summary>
    protected abstract Texture GetTexture();

    public float aspect = 1;
    public float size = 300;
    public float near = 1;
    public float far = 500;

    public Color color0 = Color.white;
    public Color color1 = Color.white;
    public Color color2 = Color.white;

    [Range(1, 1000)]
    public float maxDepth = 100;
    public float intensity0 = 5;
    public float intensity1 = 1;
    public float intensity2 = .5f;

    public Vector2 speed0 = Vector2.right * 0.2f;
    public Vector2 speed1 = Vector2.right * 0.5f;
    public Vector2 speed2 = Vector2.right / 16f;

    public float blur = 0;

    [Range(0, 0.1f)]
    public float split0 = 0;
    [Range(0, 0.1f)]
    public float split1 = 0;
    [Range(0, 0.1f)]
    public float split2 = 0;

    [Range(0, 4)]
    public float scale0 = 1;
    [Range(0, 16)]
    public float scale1 = 4;
    [Range(0, 64)]
    public float scale2 = 16;


    /// <summary>
    /// Per layer, x and y hold scroll offsets that persist between frames, z holds the intensity
    /// and w holds the reciprocal of the scale.
    /// </summary>
    private Vector4 _causticInfo0 = Vector4.zero;
    private Vector4 _causticInfo1 = Vector4.zero;
    private Vector4 _causticInfo2 = Vector4.zero;

    private Vector4 _colorSplit0 = Vector4.zero;
    private Vector4 _colorSplit1 = Vector4.zero;
    private Vector4 _colorSplit2 = Vector4.zero;
    /// <summary>
    /// Without an assigned shader, the blur shader is loaded through ResourcesPool. If it still
    /// cannot be found, Awake throws and no material is created.
    /// </summary>
    virtual protected void Awake()
    {
        if(shader == null)
        {
            shader = ResourcesPool.Instance.GetShader("Hidden/Ocean/Blit/Blur");
        }

        if (shader == null)
        {
            throw new Exception("没找到Hidden/Ocean/Blit/Blur！");
        }
        _mat = new Material(shader);
    }
    
    void OnDisable()
    {
        // The keyword is global, so disabling any one instance turns caustics off for every
        // shader, even while another instance is still enabled.
        Shader.DisableKeyword("OCEAN_CAUSTIC");
    }

    void OnEnable()
    {
        Shader.EnableKeyword("OCEAN_CAUSTIC");
    }

    void OnDestroy()
    {
        if (_rt0 != null)
        {
            RenderTexture.ReleaseTemporary(_rt0);
            _rt0 = null;
        }
    }

    // Update is called once per frame
    void Update () {

        Matrix4x4 projMat = Matrix4x4.zero;
        // Scales local x by aspect*size and local y by size, and maps z linearly so that near
        // gives 0 and far gives 1. With size 300, aspect 1, near 1 and far 500, local x=150
        // becomes 0.5 and z=250.5 becomes 0.5.
        projMat.m00 = 1 / (aspect * size);
        projMat.m11 = 1 / (size);
        projMat.m22 = 1 / (far - near);
        projMat.m23 = -near / (far - near);
        projMat.m33 = 1;

        Matrix4x4 trans = transform.worldToLocalMatrix;

        _colorSplit0.x = color0.r;
        _colorSplit0.y = color0.g;
        _colorSplit0.z = color0.b;
        _colorSplit0.w = split0;

        _colorSplit1.x = color1.r;
        _colorSplit1.y = color1.g;
        _colorSplit1.z = color1.b;
        _colorSplit1.w = split1;

        _colorSplit2.x = color2.r;
        _colorSplit2.y = color2.g;
        _colorSplit2.z = color2.b;
        _colorSplit2.w = split2;

        // Mathf.Repeat keeps the offset in [0,1). For example, 0.95 plus 0.5 s at speed 0.2 gives
        // 1.05, which wraps to 0.05.
        _causticInfo0.x = Mathf.Repeat(_causticInfo0.x + Time.deltaTime * speed0.x, 1);
        _causticInfo0.y = Mathf.Repeat(_causticInfo0.y + Time.deltaTime * speed0.y, 1);
        _causticInfo0.z = intensity0;
        // A scale of 4 sends 0.25 to the shader, and a scale of 0 gives infinity.
        _causticInfo0.w = 1 / scale0;

        _causticInfo1.x = Mathf.Repeat(_causticInfo1.x + Time.deltaTime * speed1.x, 1);
        _causticInfo1.y = Mathf.Repeat(_causticInfo1.y + Time.deltaTime * speed1.y, 1);
        _causticInfo1.z = intensity1;
        _causticInfo1.w = 1 /scale1;

        _causticInfo2.x = Mathf.Repeat(_causticInfo2.x + Time.deltaTime * speed2.x, 1);
        _causticInfo2.y = Mathf.Repeat(_causticInfo2.y + Time.deltaTime * speed2.y, 1);
        _causticInfo2.z = intensity2;
        _causticInfo2.w = 1 / scale2;

        Shader.SetGlobalMatrix("Ocean_CausticSpace", trans);
        // Ocean_CausticSpace is the world-to-local transform alone, while Ocean_CausticProj also
        // applies the projection above.
        Shader.SetGlobalMatrix("Ocean_CausticProj", projMat * trans);
        Shader.SetGlobalFloat("Ocean_CausticDepth", maxDepth);
        Shader.SetGlobalVector("Ocean_ColorSplit0", _colorSplit0);
        Shader.SetGlobalVector("Ocean_ColorSplit1", _colorSplit1);
        Shader.SetGlobalVector("Ocean_ColorSplit2", _colorSplit2);
        Shader.SetGlobalVector("Ocean_CausticInfo0", _causticInfo0);
        Shader.SetGlobalVector("Ocean_CausticInfo1", _causticInfo1);
        Shader.SetGlobalVector("Ocean_CausticInfo2", _causticInfo2);

        Texture caustics = GetTexture();
        if (caustics != null && _mat !=null)
        {
            // The temporary target matches the source size. Repeat wrapping lets the shader tile
            // it with the scrolling offsets.
            RenderTexture rt = RenderTexture.GetTemporary(caustics.width, caustics.height);
            rt.wrapMode = TextureWrapMode.Repeat;
            _mat.SetFloat("blur", blur);
            Graphics.Blit(caustics, rt, _mat, 0);
            Shader.SetGlobalTexture("Ocean_CausticTex", rt);
            // The global already points at the new target before the old one is released.
            if (_rt0 != null) RenderTexture.ReleaseTemporary(_rt0);
            _rt0 = rt;
        }
    }
}
}
