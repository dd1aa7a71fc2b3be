using System;
using System.Linq;

namespace GarreLor
{
    internal class GetFileExtension
    {
        public static String GetExtensionName(String filePath)
        {
            // Splits at the last "/", falling back to the last "\\" when "/" is absent or only at
            // index 0. The kept part begins at the separator, and the extension starts at its
            // first dot. "x/y.tar.gz" gives ".tar.gz"; "x/y" gives "/y" because there is no dot.
            var indexOfPoint = Math.Max(filePath.LastIndexOf("/"), 0);
            if (indexOfPoint == 0)
            {
                indexOfPoint = Math.Max(filePath.LastIndexOf("\\"), 0);
            }

            string namePart = filePath.Substring(indexOfPoint, filePath.Length - indexOfPoint);

            indexOfPoint = Math.Max(namePart.IndexOf("."), 0);
            return namePart.Substring(indexOfPoint, namePart.Length - indexOfPoint);
        }
    }
}
