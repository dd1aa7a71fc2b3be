using System;
using System.Collections.Generic;
using MEC;

namespace EltaTix
{
    // MEC coroutines the editor runs with Timing.RunCoroutine.
    public class MyCoroutine
    {
        private static MyCoroutine _instance;

        public static MyCoroutine Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MyCoroutine();
                }
                return _instance;
            }
        }

        // Calls back after the given number of frames.
        public IEnumerator<float> WaitFrame(int frameCount, Action callback)
        {
            for (int i = 0; i < frameCount; i++)
            {
                yield return Timing.WaitForOneFrame;
            }
            if (callback != null)
            {
                callback();
            }
        }
    }
}
