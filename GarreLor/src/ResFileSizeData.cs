/*
 * Carries a byte total as a double and two flags. Both flags start true and the byte total starts
 * at zero.
 */
using UnityEngine;

namespace GarreLor
{
    class ResFileSizeData
    {
        public double bytes;
        public bool isSuccess;
        public bool bCountCorrect;
        public ResFileSizeData()
        {
            isSuccess = true;
            bCountCorrect = true;
            bytes = 0.0;
        }
    }
}
