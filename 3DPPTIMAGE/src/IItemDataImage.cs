using PriviZo.Hyperlink;
using UnityEngine;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// The data an image item shows: its size and transform, frame, transparency, background and
    /// hyperlink. Image and formula data both carry it.
    /// </summary>
    public interface IItemDataImage
    {
        float Width { get; set; }

        float Height { get; set; }

        Vector3 LocalPosition { get; set; }

        Vector3 LocalRotation { get; set; }

        Vector3 LocalScale { get; set; }

        string Frameid { get; set; }

        float Framesize { get; set; }

        float ImageTransparency { get; set; }

        string BackgroundImagePath { get; set; }

        IHyperlinkData Hyperlink { get; set; }
    }
}
