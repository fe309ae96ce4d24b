using System;
using System.IO;
using EvlaZo.Helper;
using EvlaZo.Setting;
using Xunit;

namespace EvlaZo.Tests.Settings
{
    public class SettingsModelTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "evlazo_tests_" + Guid.NewGuid().ToString("N"));

        private string ConfigFile => Path.Combine(_root, "config", "global");

        public void Dispose()
        {
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        [Fact]
        public void ChangedSettingIsSavedAndReadBackByAFreshModel()
        {
            var helper = new GlobalConfigHelper(ConfigFile);
            helper.SettingsModel.BossKey = "Ctrl + Alt + K";
            helper.SaveByAttribute("ScreenShotSaveFileQuality", 80);

            var fresh = new GlobalConfigHelper(ConfigFile).SettingsModel;
            Assert.Equal("Ctrl + Alt + K", fresh.BossKey);
            Assert.Equal(80, fresh.ScreenShotSaveFileQuality);
            Assert.Equal(SettingConstans.SHORTCUT_SCREENSHOT_KEY_DEFUALT, fresh.ScreenShotKey);
        }

        [Fact]
        public void MissingFileGivesDefaultsAndWritesNothing()
        {
            var model = new GlobalConfigHelper(ConfigFile).SettingsModel;
            Assert.Equal(SettingConstans.SHORTCUT_BOSS_KEY_DEFUALT, model.BossKey);
            Assert.Equal(SettingConstant.JS_MODULE_SAVED_FOLDER, model.JsSavePath);
            Assert.False(File.Exists(ConfigFile));
        }

        [Fact]
        public void BrokenFileGivesDefaultsAndIsLeftAsItIs()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            File.WriteAllText(ConfigFile, "{ \"BossKey\": ");

            var model = new GlobalConfigHelper(ConfigFile).SettingsModel;
            Assert.Equal(SettingConstans.SHORTCUT_BOSS_KEY_DEFUALT, model.BossKey);
            Assert.Equal("{ \"BossKey\": ", File.ReadAllText(ConfigFile));
        }
    }
}
