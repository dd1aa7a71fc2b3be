/*
 * Hands out PNG paths for formula images, inside a Math20 folder under the user's roaming
 * application data, in a subfolder named after the product.
 */
using System;
using System.IO;
using UnityEngine;


namespace EltaTix
{
    public class MathDataMgr
    {
        public static string RoamingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName);
        private static readonly string _mathPath = Path.Combine(RoamingPath, "Math20");
        private static string MathDirectoryPath
        {
            get
            {
                // The folder is created on first access if it is missing, and checked again on
                // every access.
                lock (_mathPath)
                {
                    if (!Directory.Exists(_mathPath))
                    {
                        Directory.CreateDirectory(_mathPath);
                    }
                    return _mathPath;
                }
            }
        }

        public static string GetMathFile()
        {
            // A new GUID per call gives each image its own name, such as
            // RoamingPath\Math20\<guid>.png.
            string guild_id = Guid.NewGuid().ToString();
            return MathDirectoryPath + "\\" + guild_id + ".png";
        }
    }
}
