using System;
using System.IO;
using EltaTix;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // The public settings as the settings dialog applies them (the model's values, then SaveConfig) and the editor's
    // start reads them (LoadConfig), in <roaming>/Config/PublicSetting.json beside the roaming Temp folder.
    public class SettingsTests
    {
        private static readonly string s_Roaming = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void AppliedSettingsAreSavedAndReadBackAtTheNextStartWithTheLanguageReset()
        {
            PublicSettingManager manager = PublicSettingManager.Instance;
            manager.TempDirectory = Path.Combine(s_Roaming, "Temp");
            File.WriteAllText(Path.Combine(manager.ConfigPath, "PublicSetting.json"),
                new JObject { ["downloadDirectory"] = Path.Combine(s_Roaming, "Downloads"), ["FrameRate"] = 30 }.ToString());
            manager.LoadConfig();
            PublicSettingArgs applied = null;
            EventHandler<PublicSettingArgs> onApply = (s, e) => applied = e;
            manager.OnApplyProcessEvent += onApply;
            try
            {
                PublicSettingModel model = manager.PublicSettingModel;
                model.downloadDirectory = Path.Combine(s_Roaming, "Mine");
                model.FrameRate = 60;
                model.recorderResolutionLevel = 2;
                model.language = LanguageType.English;
                model.autoBackupConfig = new AutoBackupConfig { isSysEnable = false, autoBackupTimeInterval = 15 * 60 };
                manager.SaveConfig();
                Assert.Same(model, applied.Model);

                JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(s_Roaming, "Config", "PublicSetting.json")));
                Assert.Equal(60, (int)saved["FrameRate"]);
                Assert.Equal((int)LanguageType.English, (int)saved["language"]);

                // The next start: what is in memory is gone, the file is read.
                model.FrameRate = 1;
                manager.LoadConfig();
                PublicSettingModel read = manager.PublicSettingModel;
                Assert.Equal(Path.Combine(s_Roaming, "Mine"), read.downloadDirectory);
                Assert.True(Directory.Exists(read.downloadDirectory));
                Assert.Equal(60, read.FrameRate);
                Assert.Equal(2, read.recorderResolutionLevel);
                Assert.False(read.autoBackupConfig.isSysEnable);
                Assert.Equal(900, read.autoBackupConfig.autoBackupTimeInterval);
                // Whatever the file holds, the language starts as Simplified Chinese.
                Assert.Equal(LanguageType.SimplifiedChinese, read.language);
            }
            finally
            {
                manager.OnApplyProcessEvent -= onApply;
            }
        }
    }
}
