/*
 * Plays an array of textures as a looping flipbook for the caustics base class. Elapsed time
 * accumulates in _curTime across the base class's per-frame GetTexture calls. A texture is
 * returned only on calls where the index advances, and null otherwise, so the base class keeps
 * showing the last frame it published.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OceanEffect
{
/// <summary>
/// Caustic 生成器， 使用制定的序列图放映焦散光
/// </summary>
public class CausticsProjector : CausticsProjectorBase {
    public Texture2D[] images;
    protected override Texture GetTexture()
    {
        if (frameRate != 0)
        {
            _curTime += Time.deltaTime;
            float period = 1 / frameRate;
            bool next = false;
            // Removes every whole period that has elapsed but advances only one image. At 30 fps,
            // a 0.12 s hitch removes three periods and still steps once. A null or empty array
            // never enters the loop, so the modulo below never divides by zero.
            while (_curTime > period && images != null && images.Length != 0)
            {
                _curTime -= period;
                next = true;
            }
            if (next)
            {
                _curIndex = (_curIndex + 1) % images.Length;
                Texture result = images[_curIndex];
                if (result == null)
                    return null;
                return result;
            }
        }
        return null;

    }
    [Range(1, 120)]
    public float frameRate = 30;
    public bool sort = false;


    private int _curIndex = 0;
    private float _curTime = 0;


    private void OnValidate()
    {
        if (sort)
        {
            if (images != null && images.Length > 0)
            {
                var sorted = new List<Texture2D>(images);
                // Orders the images by asset name, then clears sort so it works as a one-shot
                // inspector toggle.
                sorted.Sort((a, b) => { return string.Compare(a.name, b.name); });
                images = sorted.ToArray();
                sort = false;
            }
        }
    }
}
}
