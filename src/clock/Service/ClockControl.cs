/*
 * Drives the clock display for three modes, stopwatch, countdown and current date-time, by
 * building text and passing it to IClockShowService. Each mode owns a System.Timers.Timer that
 * fires ShowClockContent and a Stopwatch that measures time. A null pair means that mode is idle.
 * Every tick chooses its output from appSetting.CurrentMode, so only the current mode's text is
 * shown even if another mode's timer is still running. Public start, pause, lap and reset calls
 * share syncRoot with the ticks. ChangeMode redraws the starting text of an idle mode.
 */
using Calabash.Common;
using clock.Abstract;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace clock.Service
{
    [Inject(LifetimeType.Singleton)]
    public class ClockControl : IClockControl
    {
        private readonly ILogger logger;
        private readonly IAppSetting appSetting;
        private readonly IClockShowService showService;
        private readonly IMessageBus messageBus;
        /// <summary>
        /// Shared by all public control calls and by every timer tick.
        /// </summary>
        private readonly object syncRoot = new object();

        public ClockControl(ILoggerProvider loggerProvider, IAppSetting appSetting, IClockShowService showService, IMessageBus messageBus)
        {
            this.logger = loggerProvider.GetLogger("Clock.ClockControl");
            this.appSetting = appSetting;
            this.showService = showService;
            this.messageBus = messageBus;

            // Shows the starting text for whichever mode was saved last; any exception is logged
            // so construction still completes.
            Init();
        }

        private void Init()
        {
            try
            {
                InitStopwatch();
                InitCountdown();
                InitDateTime();
            }
            catch (Exception ex)
            {
                logger.Error("Init Exception：" + ex.Message);
            }
        }

        /// <summary>
        /// Shows the configured start offset only, without starting anything, and only in mode 0.
        /// For example, a start of 1 h 2 min 3 s shows "62:03". With IsShowHour it shows
        /// "01:02:03". ".00" is appended when milliseconds are shown.
        /// </summary>
        private void InitStopwatch()
        {
            if (appSetting.CurrentMode == 0)
            {
                int startHour = appSetting.StartHour;
                int startMinute = appSetting.StartMinute;
                int startSecond = appSetting.StartSecond;
                string clockContent = string.Format("{0:D2}:{1:D2}", (startHour * 60) + startMinute, startSecond);
                if (appSetting.IsShowHour && startHour > 0)
                {
                    clockContent = string.Format("{0:D2}:{1:D2}:{2:D2}", startHour, startMinute, startSecond);
                }
                if (appSetting.ShowStopwatchMillis == (int)ShowMillisType.Show)
                {
                    clockContent += ".00";
                }
                showService.ShowClockInfo(clockContent);
            }
        }

        private void InitCountdown()
        {
            if (appSetting.CurrentMode == 1)
            {
                // For example, the default 0 h 5 min 0 s gives 300 s. With the format
                // hh\:mm\:ss\.ff that displays "00:05:00.00".
                TimeSpan span = TimeSpan.FromSeconds((appSetting.CountHour * 3600) + (appSetting.CountMinute * 60) + appSetting.CountSecond);
                var format = GetCountdownFormat();
                var clockContent = span.ToString(format);
                showService.ShowClockInfo(clockContent);
            }
        }

        private string GetCountdownFormat()
        {
            string format = "";

            // The stored selection is used as a list position. A value outside the list throws
            // ArgumentOutOfRangeException.
            var countdownFormat = appSetting.CountdownFormatList.ToList()[appSetting.CountdownUserSelectedFormat];
            if (countdownFormat.Value == "自定义")
            {
                format = appSetting.CountdownUserDefinedFormat;
            }
            else
            {
                // Example: a Value of "hh\:mm\:ss\.ff (...)" yields "hh\:mm\:ss\.ff" after the cut
                // and Trim.
                int index = countdownFormat.Value.IndexOf("(");
                format = countdownFormat.Value.Substring(0, index).Trim();
            }

            return format;
        }

        private void InitDateTime()
        {
            if (appSetting.CurrentMode == 2)
            {
                StartDateTime();
            }
        }

        /// <summary>
        /// Each Init method checks CurrentMode itself, so in effect only the newly current mode, if
        /// idle, gets its starting text. A running mode is left alone, and its ticks take over the
        /// display. In mode 2 this also starts the date-time timer if it is not running.
        /// </summary>
        public void ChangeMode()
        {
            if (stopwatchRun == null && stopwatchElapse == null)
            {
                InitStopwatch();
            }
            if (countdownRun == null && countdownElapse == null)
            {
                InitCountdown();
            }
            if (datetimeRun == null && datetimeElapse == null)
            {
                InitDateTime();
            }
        }

        #region 秒表

        private Timer stopwatchRun = null;
        private Stopwatch stopwatchElapse = null;
        private long stopwatchStartMills = 0;
        /// <summary>
        /// Caps the laps shown under the stopwatch at the most recent ten.
        /// </summary>
        private const int MAX_SHOW_COUNT = 10;
        /// <summary>
        /// Cleared on every fresh start and on reset. Otherwise it grows with each lap, while only
        /// the last ten are shown.
        /// </summary>
        private List<string> stopwatchCountList = new List<string>();

        public void StopwatchStart()
        {
            lock (syncRoot)
            {
                StartStopwatch();
            }
        }

        public void StopwatchPause()
        {
            lock (syncRoot)
            {
                PauseOrContinueStopwatch();
            }
        }

        public void StopwatchCount()
        {
            lock (syncRoot)
            {
                CountStopwatch();
            }
        }

        public void StopwatchReset()
        {
            lock (syncRoot)
            {
                ResetStopwatch();
            }
        }

        /// <summary>
        /// A fresh start happens when the pair is null. It reads the start offset from settings at
        /// that moment, so later setting changes do not affect a running stopwatch. A paused
        /// stopwatch resumes in the second branch. A running one is left unchanged.
        /// </summary>
        private void StartStopwatch()
        {
            if (stopwatchRun == null || stopwatchElapse == null)
            {
                int startHour = appSetting.StartHour;
                int startMinute = appSetting.StartMinute;
                int startSecond = appSetting.StartSecond;
                // Example: 0 h 1 min 30 s gives 90,000 ms, which is added to the measured time on
                // every display.
                stopwatchStartMills = startHour * 3600000L + startMinute * 60000L + startSecond * 1000L;
                stopwatchElapse = new Stopwatch();
                stopwatchRun = new Timer();
                stopwatchRun.Interval = 100;
                stopwatchRun.Enabled = true;
                stopwatchRun.AutoReset = true;
                // Elapsed runs on thread-pool threads, which is why ShowClockContent takes
                // syncRoot.
                stopwatchRun.Elapsed += ShowClockContent;
                stopwatchRun.Start();
                stopwatchElapse.Start();
                stopwatchCountList.Clear();
            }
            else if (stopwatchRun != null && stopwatchElapse != null && !stopwatchElapse.IsRunning)
            {
                stopwatchRun.Start();
                stopwatchElapse.Start();
            }
        }

        /// <summary>
        /// Toggles between pause and resume; before the first start it does nothing.
        /// </summary>
        private void PauseOrContinueStopwatch()
        {
            if (stopwatchRun != null && stopwatchElapse != null)
            {
                if (stopwatchElapse.IsRunning)
                {
                    stopwatchRun.Stop();
                    stopwatchElapse.Stop();
                }
                else
                {
                    stopwatchRun.Start();
                    stopwatchElapse.Start();
                }
            }
        }

        /// <summary>
        /// Records a lap only while the stopwatch is running. The arithmetic matches
        /// ShowStopwatchContent. For example, 3,723,437 ms gives hour 1, minute 2, second 3 and 437
        /// ms. That becomes "62:03.43", or "01:02:03.43" with IsShowHour. The entry is prefixed
        /// with its 1-based lap number.
        /// </summary>
        private void CountStopwatch()
        {
            if (stopwatchRun == null || stopwatchElapse == null)
            {
                return;
            }

            if (!stopwatchElapse.IsRunning)
            {
                return;
            }

            var totalMills = this.stopwatchStartMills + stopwatchElapse.ElapsedMilliseconds;
            int hour = (int)(totalMills / (60 * 60 * 1000));
            int minute = (int)((totalMills / (1000 * 60)) % 60);
            int second = (int)((totalMills / 1000) % 60);
            int mills = (int)(totalMills % 1000);

            string clockContent = string.Format("{0:D2}:{1:D2}", (hour * 60) + minute, second);
            if (appSetting.IsShowHour && hour > 0)
            {
                clockContent = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            }
            if (appSetting.ShowStopwatchMillis == (int)ShowMillisType.Show)
            {
                // Here MAX_SHOW_COUNT also serves as the divisor from milliseconds to hundredths:
                // 437 ms becomes ".43".
                clockContent += string.Format(".{0:D2}", mills / MAX_SHOW_COUNT);
            }

            var content = string.Format("计次{0}：{1}", stopwatchCountList.Count + 1, clockContent);
            stopwatchCountList.Add(content);
        }

        /// <summary>
        /// Does nothing if the stopwatch was never started. Otherwise it clears the pair so the
        /// next start is fresh, and redraws the starting offset. A tick already in flight sees the
        /// null pair and returns.
        /// </summary>
        private void ResetStopwatch()
        {
            if (stopwatchRun != null && stopwatchElapse != null)
            {
                stopwatchCountList.Clear();
                stopwatchRun.Stop();
                stopwatchElapse.Stop();

                stopwatchRun = null;
                stopwatchElapse = null;
                InitStopwatch();
            }
        }
        #endregion

        #region 倒计时

        private Timer countdownRun = null;
        private Stopwatch countdownElapse = null;
        private long countdownTotalMills = 0;

        public void CountdownStart()
        {
            lock (syncRoot)
            {
                StartCountdown();
            }
        }

        public void CountdownPause()
        {
            lock (syncRoot)
            {
                PauseOrContinueCountdown();
            }
        }

        public void CountdownReset()
        {
            lock (syncRoot)
            {
                ResetCountdown();
            }
        }

        /// <summary>
        /// A total of zero returns without creating timers, so the display keeps its current text.
        /// Otherwise a fresh countdown starts, or a paused one resumes.
        /// </summary>
        private void StartCountdown()
        {
            if (countdownRun == null || countdownElapse == null)
            {
                int countHour = appSetting.CountHour;
                int countMinute = appSetting.CountMinute;
                int countSecond = appSetting.CountSecond;
                string countEndText = appSetting.EndText;

                // Example: 0 h 5 min 0 s gives 300,000 ms.
                countdownTotalMills = countHour * 3600000L + countMinute * 60000L + countSecond * 1000L;
                if (countdownTotalMills == 0)
                {
                    return;
                }

                countdownElapse = new Stopwatch();
                countdownRun = new Timer();
                countdownRun.Interval = 100;
                countdownRun.Enabled = true;
                countdownRun.AutoReset = true;
                countdownRun.Elapsed += ShowClockContent;
                countdownRun.Start();
                countdownElapse.Start();
            }
            else if (countdownRun != null && countdownElapse != null && !countdownElapse.IsRunning)
            {
                countdownRun.Start();
                countdownElapse.Start();
            }
        }

        private void PauseOrContinueCountdown()
        {
            if (countdownRun != null && countdownElapse != null)
            {
                if (countdownElapse.IsRunning)
                {
                    countdownRun.Stop();
                    countdownElapse.Stop();
                }
                else
                {
                    countdownRun.Start();
                    countdownElapse.Start();
                }
            }
        }

        /// <summary>
        /// After a countdown finishes, ShowCountdownContent has already nulled the pair, so this
        /// does nothing and the end text stays on screen.
        /// </summary>
        private void ResetCountdown()
        {
            if (countdownRun != null && countdownElapse != null)
            {
                countdownRun.Stop();
                countdownElapse.Stop();

                countdownRun = null;
                countdownElapse = null;
                InitCountdown();
            }
        }
        #endregion

        #region 当前时间

        private Timer datetimeRun = null;
        private Stopwatch datetimeElapse = null;

        /// <summary>
        /// Starts once; the Stopwatch is never read and only serves the null checks shared with the
        /// other modes. It ticks every 500 ms, so the shown seconds lag by at most about half a
        /// second.
        /// </summary>
        private void StartDateTime()
        {
            if (datetimeRun == null || datetimeElapse == null)
            {
                datetimeElapse = new Stopwatch();
                datetimeRun = new Timer();
                datetimeRun.Interval = 500;
                datetimeRun.Enabled = true;
                datetimeRun.AutoReset = true;
                datetimeRun.Elapsed += ShowClockContent;
                datetimeRun.Start();
                datetimeElapse.Start();
            }
        }

        #endregion

        /// <summary>
        /// Runs on a thread-pool thread for every tick of every timer, so ShowClockInfo is called
        /// from threads other than the UI thread. It holds syncRoot, as the start, pause, lap and
        /// reset calls do, so a tick never sees their fields or laps half changed.
        /// </summary>
        private void ShowClockContent(object? sender, ElapsedEventArgs e)
        {
            lock (syncRoot)
            {
                if (appSetting.CurrentMode == 0)
                {
                    ShowStopwatchContent();
                }
                else if (appSetting.CurrentMode == 1)
                {
                    ShowCountdownContent();
                }
                else if (appSetting.CurrentMode == 2)
                {
                    ShowDatetimeContent();
                }
            }
        }

        /// <summary>
        /// Returns on a null pair so a tick that arrives just after reset draws nothing. Laps are
        /// appended newest first, below the time, up to ten.
        /// </summary>
        private void ShowStopwatchContent()
        {
            if (stopwatchRun == null || stopwatchElapse == null)
            {
                return;
            }

            var totalMills = this.stopwatchStartMills + stopwatchElapse.ElapsedMilliseconds;
            int hour = (int)(totalMills / (60 * 60 * 1000));
            int minute = (int)((totalMills / (1000 * 60)) % 60);
            int second = (int)((totalMills / 1000) % 60);
            int mills = (int)(totalMills % 1000);

            string clockContent = string.Format("{0:D2}:{1:D2}", (hour * 60) + minute, second);
            if (appSetting.IsShowHour && hour > 0)
            {
                clockContent = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
            }
            if (appSetting.ShowStopwatchMillis == (int)ShowMillisType.Show)
            {
                clockContent += string.Format(".{0:D2}", mills / MAX_SHOW_COUNT);
            }

            int showCount = 0;
            for (int i = stopwatchCountList.Count - 1; i >= 0; i--)
            {
                clockContent += Environment.NewLine + stopwatchCountList[i];
                showCount += 1;
                if (showCount >= MAX_SHOW_COUNT)
                {
                    break;
                }
            }

            showService.ShowClockInfo(clockContent);
        }

        private void ShowCountdownContent()
        {
            if (countdownRun == null || countdownElapse == null)
            {
                return;
            }

            // Example: a total of 300,000 ms after 300,050 ms elapsed leaves -50, so the end text
            // is shown. At exactly 0 the formatted zero is still displayed.
            long remaining = countdownTotalMills - countdownElapse.ElapsedMilliseconds;
            TimeSpan span = TimeSpan.FromMilliseconds(remaining);
            var format = GetCountdownFormat();
            var clockContent = span.ToString(format);
            if (remaining < 0)
            {
                clockContent = appSetting.EndText;
                countdownRun.Stop();
                countdownElapse.Stop();
                // Clearing the pair makes the next CountdownStart begin a new countdown from the
                // settings.
                countdownRun = null;
                countdownElapse = null;
                // Publish is called from a separate task, outside this tick's lock.
                Task.Run(() => {
                    messageBus.Publish(new Common.CountdownEnd());
                });
            }
            showService.ShowClockInfo(clockContent);
        }

        private void ShowDatetimeContent()
        {
            // The same position lookup as the countdown formats. DateTime.Now is formatted with
            // the current culture, so "dddd" gives a localized weekday name.
            string format = appSetting.DatetimeFormatList.ToList()[appSetting.DateTimeUserSelectedFormat].Value;
            if (format == "自定义")
            {
                format = appSetting.DateTimeUserDefinedFormat;
            }
            string clockContent = DateTime.Now.ToString(format);
            showService.ShowClockInfo(clockContent);
        }
    }
}
