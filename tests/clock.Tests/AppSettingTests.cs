/*
 * Checks that AppSetting writes each property change to a settings file beside the test binaries
 * and that a fresh instance reads it back. It also checks that an unreadable file is removed in
 * favour of defaults, and that an empty custom countdown format is refused. Every test starts by
 * deleting the shared file, and ClockControlTests uses the same path, so test parallelization is
 * turned off for the whole assembly.
 */
using Calabash.Common;
using clock.Service;
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace clock.Tests
{
    public class AppSettingTests
    {
        /// <summary>
        /// AppSetting reads and writes this path, and ClockControlTests also deletes it through
        /// this field.
        /// </summary>
        internal static readonly string SettingFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.json");

        /// <summary>
        /// Runs before each test, so every AppSetting starts from defaults; File.Delete does not
        /// throw when the file is absent.
        /// </summary>
        public AppSettingTests()
        {
            File.Delete(SettingFile);
        }

        private static AppSetting NewSetting()
        {
            return new AppSetting(new LoggerProvider(), new MessageBus());
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            var setting = NewSetting();
            setting.CurrentMode = 1;
            setting.IsShowMain = false;
            setting.StartMinute = 7;
            setting.CountHour = 2;
            setting.EndText = "时间到";
            setting.CountdownUserSelectedFormat = 8;
            setting.CountdownUserDefinedFormat = @"mm\:ss";
            setting.DateTimeUserSelectedFormat = 3;

            // No save call is made, so the second instance can only see these values if each
            // setter persisted them.
            var loaded = NewSetting();

            Assert.Equal(1, loaded.CurrentMode);
            Assert.False(loaded.IsShowMain);
            Assert.Equal(7, loaded.StartMinute);
            Assert.Equal(2, loaded.CountHour);
            Assert.Equal("时间到", loaded.EndText);
            Assert.Equal(8, loaded.CountdownUserSelectedFormat);
            Assert.Equal(@"mm\:ss", loaded.CountdownUserDefinedFormat);
            Assert.Equal(3, loaded.DateTimeUserSelectedFormat);
            Assert.Equal(9, loaded.CountdownFormatList.Count());
        }

        [Fact]
        public void CorruptFileIsDeletedAndDefaultsLoad()
        {
            // The JSON is cut off mid-object, so parsing it fails.
            File.WriteAllText(SettingFile, "{\"currentMode\": 0, \"isShowMain\":");

            var setting = NewSetting();

            Assert.False(File.Exists(SettingFile));
            Assert.Equal(2, setting.CurrentMode);
            Assert.True(setting.IsShowMain);
            Assert.Equal(5, setting.CountMinute);
        }

        [Fact]
        public void EmptyCustomCountdownFormatIsIgnored()
        {
            var setting = NewSetting();
            setting.CountdownUserDefinedFormat = @"ss";
            // The empty string must leave the previous format in place both in memory and in the
            // file, and the fresh instance below checks the file.
            setting.CountdownUserDefinedFormat = "";

            Assert.Equal("ss", setting.CountdownUserDefinedFormat);
            Assert.Equal("ss", NewSetting().CountdownUserDefinedFormat);
        }
    }
}
