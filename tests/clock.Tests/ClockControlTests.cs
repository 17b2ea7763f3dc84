/*
 * Drives ClockControl through stopwatch (0), countdown (1) and date-time (2) modes and checks the
 * text it writes into a ClockShow. Each test deletes the settings file, builds one AppSetting and
 * MessageBus, sets CurrentMode and then constructs ClockControl, which draws that mode's idle
 * display at once. Later setting changes reach the screen through ChangeMode or, for the running
 * date-time clock, on a later update. Timed results are read with WaitFor, which polls the shown
 * text instead of sleeping a fixed time.
 */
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
        /// <summary>
        /// Receives every redraw, and the tests read its ClockInfo as the visible text.
        /// </summary>
        private readonly ClockShow show = new ClockShow();

        public ClockControlTests()
        {
            File.Delete(AppSettingTests.SettingFile);
            setting = new AppSetting(new LoggerProvider(), messageBus);
        }

        /// <summary>
        /// CurrentMode is set before construction, since the assertions right after construction
        /// expect that mode's display.
        /// </summary>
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
            // Returns the first text that matches, checking every 20 ms. Null text, meaning
            // nothing has been drawn yet, never matches, and on timeout the exception carries the
            // last text shown.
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
            // Matches only the layout without hours, such as "00:01.37". An hour-prefixed
            // "01:05:03.00" fails because a dot must follow the second pair of digits, and the
            // all-zero reset value is excluded.
            return Regex.IsMatch(info, @"^\d\d:\d\d\.\d\d") && !info.StartsWith("00:00.00");
        }

        [Fact]
        public void StopwatchIdleDisplayFollowsStartTimeAndSettings()
        {
            setting.StartHour = 1;
            setting.StartMinute = 5;
            setting.StartSecond = 3;
            var control = Start(0);
            // With hours hidden they fold into minutes, so 1 h 5 min 3 s shows as 65:03.00.
            Assert.Equal("65:03.00", show.ClockInfo);

            setting.IsShowHour = true;
            control.ChangeMode();
            Assert.Equal("01:05:03.00", show.ClockInfo);

            // Hide drops the hundredths.
            setting.ShowStopwatchMillis = (int)ShowMillisType.Hide;
            control.ChangeMode();
            Assert.Equal("01:05:03", show.ClockInfo);
        }

        [Fact]
        public void StopwatchRunsLapsNewestFirstAndResets()
        {
            var control = Start(0);
            Assert.Equal("00:00.00", show.ClockInfo);

            control.StopwatchStart();
            WaitFor(IsRunningStopwatch);
            // Each lap adds a line below the running time, numbered from 1.
            control.StopwatchCount();
            WaitFor(p => p.Contains("计次1："));
            control.StopwatchCount();
            var lines = WaitFor(p => p.Contains("计次2：")).Split(Environment.NewLine);
            // Element 0 is the running time, so the newest lap sits directly under it.
            Assert.StartsWith("计次2：", lines[1]);
            Assert.StartsWith("计次1：", lines[2]);

            control.StopwatchPause();
            // A lap taken while paused must not be recorded, as the check after resuming shows.
            control.StopwatchCount();
            string paused = show.ClockInfo.Split(Environment.NewLine)[0];
            control.StopwatchPause();
            // Zero-padded, fixed-width times compare correctly as ordinal strings, so a greater
            // value proves the clock moved on from the paused time.
            var resumed = WaitFor(p => string.CompareOrdinal(p.Split(Environment.NewLine)[0], paused) > 0);
            Assert.DoesNotContain("计次3", resumed);

            control.StopwatchReset();
            // Reset clears every lap and returns to the zero display.
            Assert.Equal("00:00.00", WaitFor(p => !p.Contains("计次")));
        }

        [Fact]
        public void StopwatchStartsFrom600Hours()
        {
            setting.StartHour = 600;
            setting.IsShowHour = true;
            var control = Start(0);

            control.StopwatchStart();

            // Hours are neither wrapped nor cut to two digits, so a stopwatch started at 600 h
            // keeps the full 600.
            Assert.StartsWith("600:00:00.", WaitFor(p => p != "600:00:00.00"));
        }

        [Fact]
        public void CountdownIdleDisplayUsesPresetOrCustomFormat()
        {
            var control = Start(1);
            // By default the countdown is 5 minutes, shown with hours, minutes, seconds and
            // hundredths.
            Assert.Equal("00:05:00.00", show.ClockInfo);

            setting.CountdownUserSelectedFormat = (int)CountdownFormat.Define;
            setting.CountdownUserDefinedFormat = @"mm\:ss";
            control.ChangeMode();
            Assert.Equal("05:00", show.ClockInfo);
        }

        [Fact]
        public void CountdownEndsWithEndTextAndPublishesCountdownEnd()
        {
            setting.CountMinute = 0;
            setting.CountSecond = 1;
            setting.EndText = "时间到";
            using var ended = new ManualResetEventSlim();
            // Signals the test when CountdownEnd is published on the shared bus.
            messageBus.Subscre<CountdownEnd>(p => ended.Set(), 0);
            var control = Start(1);

            control.CountdownStart();

            // When the countdown reaches zero, EndText replaces the whole display.
            WaitFor(p => p == "时间到");
            Assert.True(ended.Wait(TimeSpan.FromSeconds(5)));
        }

        [Fact]
        public void CountdownWithZeroTotalDoesNotStart()
        {
            setting.CountMinute = 0;
            var control = Start(1);

            // A zero total must not start the countdown, and the redraw below then shows the idle
            // value for the new 3 seconds.
            control.CountdownStart();
            setting.CountSecond = 3;
            control.ChangeMode();

            Assert.Equal("00:00:03.00", show.ClockInfo);
        }

        [Fact]
        public void CountdownStartsFrom600Hours()
        {
            setting.CountHour = 600;
            setting.CountMinute = 0;
            setting.CountdownUserSelectedFormat = (int)CountdownFormat.Day_Hour_Minute_Second;
            var control = Start(1);
            // 600 h is 25 whole days, so the day field reads 25 and the rest read zero.
            Assert.Equal("25:00:00:00", show.ClockInfo);

            control.CountdownStart();

            // One second later, 25 days minus 1 s is 24 d 23 h 59 min 59 s. Only the prefix up to
            // the tens of seconds is checked, which allows anywhere from 50 to 59 seconds left.
            Assert.StartsWith("24:23:59:5", WaitFor(p => p != "25:00:00:00"));
        }

        [Fact]
        public void DateTimeShowsTheCurrentTimeInTheSelectedFormat()
        {
            Start(2);
            // In the default format, the shown value must parse and lie within 5 seconds of now.
            var shown = DateTime.ParseExact(WaitFor(p => true), "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
            Assert.True(Math.Abs((DateTime.Now - shown).TotalSeconds) < 5);

            // No ChangeMode is called here, so the running date-time display must pick up the new
            // custom format by itself.
            setting.DateTimeUserSelectedFormat = (int)clock.Abstract.DatetimeFormat.Define;
            setting.DateTimeUserDefinedFormat = "HH:mm:ss, yyyy";
            WaitFor(p => DateTime.TryParseExact(p, "HH:mm:ss, yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out _));
        }

        [Fact]
        public void ChangeModeRedrawsTheNewModeAndKeepsAStopwatchRunning()
        {
            var control = Start(0);
            control.StopwatchStart();
            string before = WaitFor(IsRunningStopwatch);

            setting.CurrentMode = 1;
            // Switching to countdown shows its idle default while the stopwatch keeps running
            // unseen.
            control.ChangeMode();
            Assert.Equal("00:05:00.00", show.ClockInfo);

            setting.CurrentMode = 0;
            control.ChangeMode();
            // Back in stopwatch mode the time is later than before the switch, proving the
            // stopwatch was neither reset nor paused.
            string after = WaitFor(p => IsRunningStopwatch(p) && p != before);
            Assert.True(string.CompareOrdinal(after, before) > 0);
        }
    }
}
