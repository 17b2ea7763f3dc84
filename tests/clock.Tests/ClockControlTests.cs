using Calabash.Common;
using clock.Abstract;
using clock.Common;
using clock.Service;
using clock.UI.ViewModels;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace clock.Tests
{
    public class ClockControlTests
    {
        private readonly MessageBus messageBus = new MessageBus();
        private readonly AppSetting setting;
        private readonly ClockShow show = new ClockShow();

        public ClockControlTests()
        {
            File.Delete(AppSettingTests.SettingFile);
            setting = new AppSetting(new LoggerProvider(), messageBus);
        }

        private ClockControl Start(int mode)
        {
            setting.CurrentMode = mode;
            return new ClockControl(new LoggerProvider(), setting, show, messageBus);
        }

        /// <summary>
        /// Polls what ClockShow shows until the condition holds, for at most five seconds.
        /// </summary>
        private string WaitFor(Func<string, bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(5))
            {
                string info = show.ClockInfo;
                if (info != null && condition(info))
                {
                    return info;
                }
                Thread.Sleep(20);
            }
            throw new TimeoutException("ClockInfo stayed " + show.ClockInfo);
        }

        private static bool IsRunningStopwatch(string info)
        {
            return Regex.IsMatch(info, @"^\d\d:\d\d\.\d\d") && !info.StartsWith("00:00.00");
        }

        [Fact]
        public void StopwatchStartsFrom600Hours()
        {
            setting.StartHour = 600;
            setting.IsShowHour = true;
            var control = Start(0);

            control.StopwatchStart();

            Assert.StartsWith("600:00:00.", WaitFor(p => p != "600:00:00.00"));
        }

        [Fact]
        public void CountdownStartsFrom600Hours()
        {
            setting.CountHour = 600;
            setting.CountMinute = 0;
            setting.CountdownUserSelectedFormat = (int)CountdownFormat.Day_Hour_Minute_Second;
            var control = Start(1);
            Assert.Equal("25:00:00:00", show.ClockInfo);

            control.CountdownStart();

            Assert.StartsWith("24:23:59:5", WaitFor(p => p != "25:00:00:00"));
        }
    }
}
