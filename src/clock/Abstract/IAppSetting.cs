/*
 * Splits the clock settings into stopwatch, countdown and current-time interfaces, which
 * IAppSetting combines with the mode and startup flags. A chosen format is kept as an int
 * alongside a free-text format string, while IDatetimeFormat pairs each list entry's Index with
 * its Value. CurrentMode has only the three values its comment lists.
 */
using System.Collections.Generic;

namespace clock.Abstract
{
    /// <summary>
    /// app设置
    /// </summary>
    public interface IAppSetting : IStopwatchSetting, ICountdownSetting, IDatetimeSetting
    {
        /// <summary>
        /// 当前模式：0 秒表，1 倒计时，2 当前时间
        /// </summary>
        int CurrentMode { get; set; }

        /// <summary>
        /// 启动时是否显示主界面
        /// </summary>
        bool IsShowMain { get; set; }
    }

    /// <summary>
    /// 秒表设置
    /// </summary>
    public interface IStopwatchSetting
    {
        bool IsShowHour { get; set; }

        int ShowStopwatchMillis { get; set; }

        int StartHour { get; set; }

        int StartMinute { get; set; }

        int StartSecond { get; set; }
    }

    /// <summary>
    /// 倒计时设置
    /// </summary>
    public interface ICountdownSetting
    {
        bool IsAutoRestart { get; set; }

        int WaitSeconds { get; set; }

        /// <summary>
        /// A read-only sequence; the user's choice is not stored in it but in the separate int
        /// property.
        /// </summary>
        IEnumerable<IDatetimeFormat> CountdownFormatList { get; }

        int CountdownUserSelectedFormat { get; set; }

        string CountdownUserDefinedFormat { get; set; }

        int CountHour { get; set; }

        int CountMinute { get; set; }

        int CountSecond { get; set; }

        string EndText { get; set; }
    }

    /// <summary>
    /// 当前时间设置
    /// </summary>
    public interface IDatetimeSetting
    {
        IEnumerable<IDatetimeFormat> DatetimeFormatList { get; }

        int DateTimeUserSelectedFormat { get; set; }

        string DateTimeUserDefinedFormat { get; set; }
    }

    /// <summary>
    /// 时间格式
    /// </summary>
    public interface IDatetimeFormat
    {
        int Index { get; }

        string Value { get; }
    }
}
