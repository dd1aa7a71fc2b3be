namespace PriviZo.Snapshot{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Pool for RenderTexture
    /// </summary>
    internal class RenderTexturePool
    {
        /// <summary>
        /// RenderTexture pool
        /// </summary>
        private List<RenderTexturePoolEnity> pools = new List<RenderTexturePoolEnity>();
        /// <summary>
        /// Pool max size
        /// </summary>
        private int poolMaxSize = 10;

        /// <summary>
        /// Construct method
        /// </summary>
        public RenderTexturePool()
        {
        }

        /// <summary>
        /// Destruct method
        /// </summary>
        ~RenderTexturePool()
        {
            pools = null;
        }

        /// <summary>
        /// Set pool max size
        /// </summary>
        /// <param name="maxSize">Maximum quantity</param>
        public void SetMaxSize(int maxSize)
        {
            if (maxSize > 0)
            {
                poolMaxSize = maxSize;
                lock (pools)
                {
                    // Shrinking the limit evicts the oldest entries first until the count fits;
                    // zero or negative sizes are ignored.
                    while (poolMaxSize < pools.Count)
                    {
                        pools.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Get RenderTexture from pool by the size of the aspect
        /// </summary>
        /// <param name="width">Aspect width</param>
        /// <param name="height">Section height</param>
        /// <returns>The return to the RenderTexture</returns>
        public RenderTexture GetTexture(int width, int height)
        {
            RenderTexture texture = null;
            lock (pools)
            {
                foreach (RenderTexturePoolEnity r in pools)
                {
                    // The first entry whose width and height both match wins, and it stays in the
                    // pool, so every caller asking for that size shares one texture.
                    if (r.Width == width && r.Htight == height)
                    {
                        texture = r.Texture;
                        break;
                    }
                }
            }
            if (texture == null)
            {
                 // Allocates a new texture with a 24-bit depth buffer and pools it, so the next
                 // request with the same width and height reuses this one.
                 texture = new RenderTexture(width, height, 24);
                EnterPool(texture, width, height);
            }
            return texture;
        }

        /// <summary>
        /// Add RenderTexture to the pool
        /// </summary>
        /// <param name="texture">RenderTexture</param>
        /// <param name="width">RenderTexture width</param>
        /// <param name="height">RenderTexture height</param>
        private void EnterPool(RenderTexture texture, int width, int height)
        {
            lock (pools)
            {
                // At capacity the oldest entry (index 0) is evicted before appending, so the list
                // stays in insertion order and never grows past poolMaxSize.
                if (pools.Count >= poolMaxSize)
                {
                    if (pools[0].Texture != null)
                    {
                        pools[0].Texture.Release();
                    }
                    pools.RemoveAt(0);
                }
                RenderTexturePoolEnity node = new RenderTexturePoolEnity();
                node.Texture = texture;
                // Pool items are keyed on this width and height pair; lookups compare both, so a
                // 256x128 entry never matches a 128x256 request.
                node.Htight = height;
                node.Width = width;
                pools.Add(node);
            }
        }
    }
}
