using System;
using System.IO;
using EltaTix;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // The public settings as their dialog applies them and the editor's start reads them (LoadConfig), in
    // <roaming>/Config/PublicSetting.json beside the roaming Temp folder.
    public class SettingsTests
    {
        private static readonly string s_Roaming = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void SettingsAppliedInTheDialogAreSavedAndReadBackAtTheNextStartWithTheLanguageReset()
        {
            EngineLoop.Reset();
            PublicSettingManager manager = PublicSettingManager.Instance;
            manager.TempDirectory = Path.Combine(s_Roaming, "Temp");
            File.WriteAllText(Path.Combine(manager.ConfigPath, "PublicSetting.json"),
                new JObject { ["downloadDirectory"] = Path.Combine(s_Roaming, "Downloads"), ["FrameRate"] = 30, ["language"] = 2 }.ToString());
            manager.LoadConfig();

            // The logo's menu, then its general settings button.
            Dlg3DPPTSetting menu = UIManager.Instance.Open<Dlg3DPPTSetting>();
            EngineLoop.Frame();
            menu.transform.FindDeepChildComponent<Button>("BtnPublicSetup").onClick.Invoke();
            EngineLoop.Frame();
            DlgPublicSetup dlg = UIManager.Instance.GetExistDlg<DlgPublicSetup>();
            Transform view = dlg.transform;
            Assert.StartsWith(Path.Combine(s_Roaming, "Downloads"), view.FindDeepChildComponent<InputField>("DownloadDir").text);
            view.FindDeepChildComponent<InputField>("DownloadDir").text = Path.Combine(s_Roaming, "Mine");
            view.FindDeepChildComponent<Toggle>("STEnableBySelect").isOn = false;
            view.FindDeepChildComponent<Button>("BtnApply").onClick.Invoke();

            JObject saved = JObject.Parse(File.ReadAllText(Path.Combine(s_Roaming, "Config", "PublicSetting.json")));
            Assert.Equal(Path.Combine(s_Roaming, "Mine"), (string)saved["downloadDirectory"]);
            Assert.False((bool)saved["EnableShortcutToolBySelect"]);

            // The next start: the file is read; whatever it holds, the language starts as Simplified Chinese.
            manager.PublicSettingModel.EnableShortcutToolBySelect = true;
            manager.LoadConfig();
            PublicSettingModel read = manager.PublicSettingModel;
            Assert.Equal(Path.Combine(s_Roaming, "Mine"), read.downloadDirectory);
            Assert.True(Directory.Exists(read.downloadDirectory));
            Assert.False(read.EnableShortcutToolBySelect);
            Assert.Equal(30, read.FrameRate);
            Assert.Equal(LanguageType.SimplifiedChinese, read.language);
        }
    }
}
