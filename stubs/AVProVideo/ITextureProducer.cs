// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): the texture side of a player.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public interface ITextureProducer
    {
        Texture GetTexture(int index = 0);

        bool RequiresVerticalFlip();
    }
}
