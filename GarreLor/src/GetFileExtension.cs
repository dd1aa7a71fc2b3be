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
            // last dot. "x/y.tar.gz" gives ".gz"; "x/y" gives "" because there is no dot.
            var indexOfPoint = Math.Max(filePath.LastIndexOf("/"), 0);
            if (indexOfPoint == 0)
            {
                indexOfPoint = Math.Max(filePath.LastIndexOf("\\"), 0);
            }

            string namePart = filePath.Substring(indexOfPoint, filePath.Length - indexOfPoint);

            indexOfPoint = namePart.LastIndexOf(".");
            return indexOfPoint < 0 ? String.Empty : namePart.Substring(indexOfPoint, namePart.Length - indexOfPoint);
        }
    }
}
