/*
 * Separates the clock commands (mode change, stopwatch and countdown controls) from display, which
 * receives finished text through ShowClockInfo.
 */
namespace clock.Abstract
{
    /// <summary>
    /// 时钟控制器
    /// </summary>
    public interface IClockControl
    {
        void ChangeMode();

        void StopwatchStart();

        void StopwatchPause();

        void StopwatchCount();

        void StopwatchReset();

        void CountdownStart();

        void CountdownPause();

        void CountdownReset();
    }

    /// <summary>
    /// 时钟显示
    /// </summary>
    public interface IClockShowService
    {
        void ShowClockInfo(string info);
    }
}
