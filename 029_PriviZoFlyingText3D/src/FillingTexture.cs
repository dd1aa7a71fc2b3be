using System;

namespace PriviZo.FlyingText3D
{
    public class FillingTexture : ICloneable
    {
        //纹理资源路径
        public string path;

        public object Clone()
        {
            return new FillingTexture { path = path };
        }
    }
}
