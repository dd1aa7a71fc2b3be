/*
 * Lazily created singleton that fixes the build type once, on first access, from a JSON file under
 * StreamingAssets. LoadConfig reads BuildConfig, maps its BuildType string to the BuildType enum
 * and stores it. Afterwards the value is only readable through the BuildType property, which
 * LoginManager uses to choose its login host.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SylaTec
{
    public class RunEnvironment
    {
        private static RunEnvironment _instance;
        private static readonly object locker = new object();

        public static RunEnvironment Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new RunEnvironment();
                        }
                    }
                }

                return _instance;
            }
        }

        private BuildType _buildType;

        public BuildType BuildType
        {
            get
            {
                return _buildType;
            }
        }

        private RunEnvironment()
        {
            // The config is read in the constructor, so the file is loaded at most once, on first
            // access to Instance.
            LoadConfig();
        }

        /// <summary>
        /// Deserialization target holding only the BuildType string.
        /// </summary>
        private class BuildConfig
        {
            public string BuildType;
        }

        private const string ConfigPath = "Config/BuildConfig.json";

        private void LoadConfig()
        {
            var config = JsonHelper.LoadConfig<BuildConfig>(Path.Combine(Application.streamingAssetsPath, ConfigPath));
            if (config != null)
            {
                // Only "Dev" yields DEBUG; "Release", "AnnualReport", "PPTProLauncher" and any
                // other string, null included, yield PRODUCTION.
                if ("Dev".Equals(config.BuildType))
                {
                    _buildType = BuildType.DEBUG;
                }
                else if ("Release".Equals(config.BuildType))
                {
                    _buildType = BuildType.PRODUCTION;
                }
                else if ("AnnualReport".Equals(config.BuildType))
                {
                    _buildType = BuildType.PRODUCTION;
                }
                else if("PPTProLauncher".Equals(config.BuildType))
                {
                    _buildType = BuildType.PRODUCTION;
                }
                else
                {
                    _buildType = BuildType.PRODUCTION;
                }
            }
            else
            {
                // When JsonHelper returns no config, the build falls back to DEBUG.
                _buildType = BuildType.DEBUG;
            }
        }
    }
}
