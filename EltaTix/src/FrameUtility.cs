/*
 * Sets Unity's target frame rate through Application.targetFrameRate and logs the value that was
 * applied.
 */
using UnityEngine;

namespace EltaTix
{
    public class FrameUtility
    {
        public static void SetFrameRate(int rate)
        {
            Application.targetFrameRate = rate;
            LogHelper.Log("## Uni Output ## cls:FrameUtility func:SetFrameRate info: Set Frame Rate " + rate);
        }
    }
}
