using PriviZo.MobileControl;
using PriviZo.TcpModule;
using UnityEngine;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace PriviZo.Tests.MobileControl
{
    public class QRCodeTests
    {
        // Reads the texture back as the phone's camera would: grey levels, top row first.
        public static string Decode(Texture2D texture)
        {
            var grey = new byte[texture.width * texture.height];
            for (int y = 0; y < texture.height; y++)
                for (int x = 0; x < texture.width; x++)
                    grey[(texture.height - 1 - y) * texture.width + x] = (byte)(texture.GetPixel(x, y).r * 255);
            var source = new RGBLuminanceSource(grey, texture.width, texture.height, RGBLuminanceSource.BitmapFormat.Gray8);
            Result result = new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source)));
            return result == null ? null : result.Text;
        }

        [Fact]
        public void ConnectionTextDrawnAsQRCodeDecodesBackToIt()
        {
            EngineLoop.Reset();
            string text = new ConnectMobileMgr { UrlServerStrng = "shell-42" }.GetCodetext();

            Texture2D texture = QRCodeHelper.GetQRCodeTexture(text);

            // Drawn at 256 by 256, the code is cut to its middle 210 by 210.
            Assert.Equal(210, texture.width);
            Assert.Equal(210, texture.height);
            Assert.Equal(text, Decode(texture));
        }

        [Fact]
        public void EmptyContentDrawsNoCode()
        {
            Assert.Null(QRCodeHelper.GetQRCodeTexture(""));
            Assert.Null(QRCodeHelper.GetQRCodeTexture(null));
        }
    }
}
