/*
 * Reads two JSON configs from Unity's streaming assets folder the first time they are needed,
 * turns every relative entry into a full path under that folder, and caches the result for the
 * process. The public getters hand out these cached path arrays, for the guide effects and for the
 * ending effects. The singleton is created under a lock, but the two lazy config properties are
 * not synchronized.
 */
using UnityEngine;
using System.IO;
using SylaTec;

namespace EltaTix
{
    internal class GuideEffectManager
    {
        /// <summary>
        /// Created on first access to Instance and kept for the process.
        /// </summary>
        static GuideEffectManager _instance;
        static readonly object locker = new object();
        public static GuideEffectManager Instance
        {
            get
            {
                // The first check skips the lock once the instance exists; the second check under
                // the lock stops two threads from each creating one.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new GuideEffectManager();
                        }
                    }
                }

                return _instance;
            }
        }

        private readonly string EffectConfigPath = "Config/Guide/GuideEffectConfig.json";

        private readonly string EndingEffectConfigPath = "Config/Guide/EndingGuideEffectConfig.json";

        /// <summary>
        /// A null value means the config has not been loaded yet, so a Nullable struct is the
        /// "already loaded" flag.
        /// </summary>
        private Data? _effectData;

        private EndingData? _endingEffectData;

        private Data EffectData
        {
            get
            {
                if (_effectData == null)
                {
                    string path = Path.Combine(Application.streamingAssetsPath, EffectConfigPath);
                    _effectData = JsonHelper.LoadConfig<Data>(path);
                    // Copying the struct copies only the array references, so the loops below edit
                    // the same arrays that end up cached.
                    Data effectData = _effectData.Value;
                    for (int i = 0; i < effectData.FlickerCoil.Length; i++)
                    {
                        // For example "Guide/coil0.png" becomes
                        // streamingAssetsPath/Guide/coil0.png; an entry that is already absolute
                        // is kept as is by Path.Combine.
                        effectData.FlickerCoil[i] = Path.Combine(Application.streamingAssetsPath, effectData.FlickerCoil[i]);
                    }

                    for (int i = 0; i < effectData.Arrow.Length; i++)
                    {
                        effectData.Arrow[i] = Path.Combine(Application.streamingAssetsPath, effectData.Arrow[i]);
                    }
                    // Writes the copy back so the cache holds the rewritten arrays.
                    _effectData = effectData;
                }

                return _effectData.Value;
            }
        }

        /// <summary>
        /// Returns the cached array itself, so changing its elements changes what every later
        /// caller gets.
        /// </summary>
        public string[] GetFlickerCoilPath()
        {
            return EffectData.FlickerCoil;
        }

        public string[] GetArrowPath()
        {
            return EffectData.Arrow;
        }



        /// <summary>
        /// Follows the same load-once-then-rewrite steps as EffectData, across four arrays; an
        /// empty array is left unchanged.
        /// </summary>
        private EndingData EndingEffectData
        {
            get
            {
                if (_endingEffectData == null)
                {
                    string path = Path.Combine(Application.streamingAssetsPath, EndingEffectConfigPath);
                    _endingEffectData = JsonHelper.LoadConfig<EndingData>(path);
                    EndingData endingEffectData = _endingEffectData.Value;
                    for (int i = 0; i < endingEffectData.frame.Length; i++)
                    {
                        endingEffectData.frame[i] = Path.Combine(Application.streamingAssetsPath, endingEffectData.frame[i]);
                    }

                    for (int i = 0; i < endingEffectData.background.Length; i++)
                    {
                        endingEffectData.background[i] = Path.Combine(Application.streamingAssetsPath, endingEffectData.background[i]);
                    }

                    for (int i = 0; i < endingEffectData.title.Length; i++)
                    {
                        endingEffectData.title[i] = Path.Combine(Application.streamingAssetsPath, endingEffectData.title[i]);
                    }

                    for (int i = 0; i < endingEffectData.light.Length; i++)
                    {
                        endingEffectData.light[i] = Path.Combine(Application.streamingAssetsPath, endingEffectData.light[i]);
                    }
                    _endingEffectData = endingEffectData;
                }

                return _endingEffectData.Value;
            }
        }

        public string[] GetEndingFrame()
        {
            return EndingEffectData.frame;
        }
        public string[] GetEndingBackground()
        {
            return EndingEffectData.background;
        }
        public string[] GetEndingTitle()
        {
            return EndingEffectData.title;
        }
        public string[] GetEndingLight()
        {
            return EndingEffectData.light;
        }

        /// <summary>
        /// Its field names must match the keys in GuideEffectConfig.json for LoadConfig to fill
        /// them.
        /// </summary>
        struct Data
        {
            public string[] FlickerCoil;
            public string[] Arrow;
        }

        /// <summary>
        /// Its lowercase field names must match the keys in EndingGuideEffectConfig.json.
        /// </summary>
        struct EndingData
        {
            public string[] frame;
            public string[] background;
            public string[] title;
            public string[] light;
        }
    }
}
