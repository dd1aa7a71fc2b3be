using UnityEngine;
using ZXing;
using ZXing.QrCode;
using System;

namespace PriviZo.MobileControl
{
    public static class QRCodeHelper
    {
        const int CodeWidth = 256;
        const int CodeHeight = 256;
        /// <summary>
        /// Returns null for empty content. Otherwise it renders at width×height and crops a
        /// centered 210×210 square: 23 + 210 + 23 = 256 for the default size. The crop needs both
        /// sizes to be at least 233.
        /// </summary>
        public static Texture2D GetQRCodeTexture(string content, int width = CodeWidth, int height = CodeHeight)
        {
            if (string.IsNullOrEmpty(content))
            {
                Logger.Log("cls:QRCodeHelper func:GetQRCodeTexture:content is null or empty");
                return null;
            }
            Texture2D textureQRCode = new Texture2D(width, height);
            Color32[] resultColor = Encode(content, width, height);
            if (resultColor == null)
            {
                Logger.Log("cls:QRCodeHelper func:GeTexture2D info: set color failed ");
            }
            textureQRCode.SetPixels32(resultColor);  //设置并获取编码的像素  
            textureQRCode.Apply();

            int targetWidth = 210;
            int targetSpace = 23;
			string osVersion = GetOSVersion();
			if (osVersion.Equals("Windows10"))
			{
				targetWidth = 210;
				targetSpace = 23;
			}
			LogHelper.Log("##targetWidth:" + targetWidth + ",targetSpace:" + targetSpace, LogHelper.LogType.Info);
            Texture2D targetTextureQRCode = new Texture2D(targetWidth, targetWidth);
            targetTextureQRCode.SetPixels(textureQRCode.GetPixels(targetSpace, targetSpace, targetWidth, targetWidth));
            targetTextureQRCode.Apply();
            return targetTextureQRCode;
        }

        /// <summary>
        /// 二维码中间区域为需要进行编码的文字或数据
        /// </summary>
        /// <param name="textForEncoding"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private static Color32[] Encode(string textForEncoding, int width, int height)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,  //进行二维码的转换  
                Options = new QrCodeEncodingOptions
                {
                    Height = height,
                    Width = width
                }
            };
            return writer.Write(textForEncoding);
        }

		/// <summary>
		/// Maps major.minor to a Windows name. Versions not listed fall back to the full
		/// VersionString.
		/// </summary>
		private static string GetOSVersion()
		{
			OperatingSystem os = Environment.OSVersion;
			Version vs = os.Version;

			string operatingSystem = Environment.OSVersion.VersionString;
			switch (vs.Major + "." + vs.Minor)
			{
				case "5.0":
					operatingSystem = "Windows2000";
					break;
				case "5.1":
					operatingSystem = "WindowsXP";
					break;
				case "5.2":
					operatingSystem = "Windows2003";
					break;

				case "6.0":
					operatingSystem = "Windows2008";
					break;
				case "6.1":
					operatingSystem = "Windows7";
					break;
				case "6.2":
					operatingSystem = "Windows8";
					break;
				case "6.3":
					operatingSystem = "Windows8.1";
					break;

				case "10.0":
					operatingSystem = "Windows10";
					break;
				default:
					break;
			}

			return operatingSystem;
		}
    }
}
