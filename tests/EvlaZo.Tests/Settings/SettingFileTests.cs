/*
 * Exercises GlobalSettingValue on a setting_pc.ini inside a unique temp folder: values saved by
 * one instance are read by a new instance on the same path, a missing file gives defaults, and
 * malformed lines or values fall back to defaults without losing the other entries. Each instance
 * gets its own folder, and Dispose deletes it recursively.
 */
using System;
using System.IO;
using EvlaZo.Common;
using Xunit;

namespace EvlaZo.Tests.Settings
{
    /// <summary>
    /// The PC setting file as the settings window keeps it through GlobalSettingValue. The JSON
    /// settings model (GlobalConfigHelper) can't be built under Mono: its defaults come from
    /// SettingConstant, whose type initializer creates WPF brushes.
    /// </summary>
    public class SettingFileTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so every test works in a folder of
        /// its own.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "evlazo_settings_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The "setting" subfolder is never created beforehand, so the first save must create it.
        /// </summary>
        private string SettingFile => Path.Combine(_root, "setting", "setting_pc.ini");

        public void Dispose()
        {
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        [Fact]
        public void ChangedSettingsAreReadBackFromTheFileByAFreshStore()
        {
            var window = new GlobalSettingValue(SettingFile);
            window.SaveMouseStyleByName("CURSOR_CROSS");
            window.saveSoftwareClosedChoice(2);
            window.saveMobilePhoneAutoSleep(true);
            // The window saves the check box's state as bool?.ToString(): "True".
            window.SaveScreenAspectRatioStretchFlag(((bool?)true).ToString());
            window.saveCheckedBreathScreenPopState(true, "dev-1");

            var fresh = new GlobalSettingValue(SettingFile);
            Assert.Equal("CURSOR_CROSS", fresh.GetMouseStyleStr());
            Assert.Equal(2, fresh.getSoftwareClosedChoice());
            Assert.True(fresh.getMobilePhoneAutoSleep());
            Assert.True(fresh.GetScreenAspectRatioStretchFlag());
            Assert.True(fresh.getCheckedBreathScreenPopState("dev-1"));
            // The pop state is stored per device id; dev-2 was never saved and reads false.
            Assert.False(fresh.getCheckedBreathScreenPopState("dev-2"));
        }

        [Fact]
        public void MissingFileGivesDefaultsAndTheFirstSaveCreatesItsFolder()
        {
            var store = new GlobalSettingValue(SettingFile);
            Assert.Equal(Constants.CURSOR_DEFUALT, store.GetMouseStyleStr());
            Assert.Equal(0, store.getSoftwareClosedChoice());
            Assert.True(store.GetDirectionSpeedIsTip());
            // Reading defaults does not create the file.
            Assert.False(File.Exists(SettingFile));

            store.saveSoftwareClosedChoice(1);
            Assert.Equal(1, new GlobalSettingValue(SettingFile).getSoftwareClosedChoice());
        }

        [Fact]
        public void BrokenLinesAndValuesFallBackToDefaultsAndTheRestIsKept()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingFile));
            // Lines with no '=', an empty key, a non-integer, a non-bool "yes", an empty value and
            // a padded value.
            File.WriteAllText(SettingFile,
                "garbage without equals\r\n=no key\r\nSOFTWARE_CLOSED_CHOICE=abc\r\nMOBILE_PHONE_AUTO_SLEEP=yes\r\n" +
                "DIRECTION_SPEED_IS_TIP=\r\nMOUSE_CURSOR_STYLE= CURSOR_BIG \r\n");

            var store = new GlobalSettingValue(SettingFile);
            Assert.Equal(0, store.getSoftwareClosedChoice());
            Assert.False(store.getMobilePhoneAutoSleep());
            Assert.True(store.GetDirectionSpeedIsTip());
            // The surrounding spaces are trimmed from the value.
            Assert.Equal("CURSOR_BIG", store.GetMouseStyleStr());

            // Saving one key rewrites the file and keeps the readable entry read before.
            store.saveMobilePhoneAutoSleep(true);
            var fresh = new GlobalSettingValue(SettingFile);
            Assert.Equal("CURSOR_BIG", fresh.GetMouseStyleStr());
            Assert.True(fresh.getMobilePhoneAutoSleep());
        }
    }
}
