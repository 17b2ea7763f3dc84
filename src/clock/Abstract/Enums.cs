/*
 * Declares the options the clock settings refer to. Because each format enum follows its list's
 * order, a member's value is its list index: Define is 8 for countdown formats and 4 for
 * current-time formats.
 */
namespace clock.Abstract
{
    /// <summary>
    /// 秒表是否显示毫秒
    /// </summary>
    public enum ShowMillisType
    {
        Show,
        Hide
    }

    /// <summary>
    /// 倒计时格式，顺序与倒计时格式列表一致
    /// </summary>
    public enum CountdownFormat
    {
        Day_Hour_Minute_Second_Millis,
        Day_Hour_Minute_Second,
        Hour_Minute_Second_Millis,
        Hour_Minute_Second,
        Minute_Second_Millis,
        Minute_Second,
        Second_Millis,
        Second,
        Define
    }

    /// <summary>
    /// 当前时间格式，顺序与时间格式列表一致
    /// </summary>
    public enum DatetimeFormat
    {
        Format1,
        Format2,
        Format3,
        Format4,
        Define
    }
}
