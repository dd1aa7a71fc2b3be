/*
 * Plays a one-shot expanding ring through an orthographic Projector. Awake builds the material and
 * sizes the projector from maxDistance. Setting running to true starts a pass: waveDistace moves
 * through 0..1 each frame. When it leaves that range, the projector is hidden, running is cleared
 * and completeCb fires once.
 */
using System;
using UnityEngine;

namespace OceanEffect{
/// <summary>
/// 声纳效果投影器
/// </summary>
[RequireComponent(typeof(Projector))]
public class SonarProjector : MonoBehaviour {

    private Projector _projector;
    private Material _material;
    public Shader shader;
    private float waveDistace;

    public bool running;

    public Action completeCb;
    public Color color = Color.white;

    public float maxDistance = 100;
    public float speed = 100;
    [Range(1, 10000)]
    public float thin = 5000;

    void Awake()
    {
        _projector = GetComponent<Projector>();
        if (_projector != null && shader != null)
        {
            _material = new Material(shader);
            _projector.material = _material;
            // A maxDistance of 100 gives an orthographic size of 141.4 and clip planes at ±141.4.
            float radiu = Mathf.Sqrt(2) * maxDistance;
            _projector.orthographic = true;
            _projector.orthographicSize = radiu;
            _projector.nearClipPlane = -radiu;
            _projector.farClipPlane = radiu;
            _projector.enabled = false;
        }
        else
        {
            // Disabling the component when the Projector or shader is missing keeps Update from
            // reaching the null material.
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update () {
       
        if (running)
        {
            _projector.enabled = true;
            // Progress is normalised to maxDistance. At speed 100 and maxDistance 100 it grows by
            // 1 per second, so a pass lasts one second.
            waveDistace += speed / maxDistance * Time.deltaTime;
            if (waveDistace > 1)
            {
                waveDistace = 0;
                _projector.enabled = false;
                running = false;

                if (completeCb != null)
                {
                    completeCb();
                }
            }

            // A negative speed runs the ring inward. On finishing it resets to 1, so the next
            // inward pass starts from the edge.
            if(waveDistace < 0)
            {
                waveDistace = 1;
                _projector.enabled = false;
                running = false;
                if (completeCb != null)
                {
                    completeCb();
                }
            }
        }
        // Uniforms are pushed even while idle. Clearing running by hand mid-pass leaves
        // waveDistace where it stopped.
        _material.SetFloat("_WaveDistace", waveDistace);
        _material.SetFloat("_Thin", thin);
        _material.SetColor("_Color", color);

    }
}

}
