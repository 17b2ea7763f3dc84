/*
 * Singleton view model, keyed clock.show, holding the text the clock displays. ShowClockInfo
 * stores new text and raises PropertyChanged so a bound view refreshes.
 */
using Calabash.Common;
using Calabash.UI.Common;
using clock.Abstract;
using System.Reflection;

namespace clock.UI.ViewModels
{
    /// <summary>
    /// 时钟显示
    /// </summary>
    [Inject(LifetimeType.Singleton, typeof(IViewModel), "clock.show")]
    public class ClockShow : Calabash.UI.ViewModel, IClockShowService
    {
        /// <summary>
        /// 显示内容
        /// </summary>
        [Obfuscation(Exclude = true)]
        public string ClockInfo { get; private set; }

        /// <summary>
        /// 显示时钟内容
        /// </summary>
        /// <param name="info"></param>
        public void ShowClockInfo(string info)
        {
            ClockInfo = info;
            // The property's setter is private and raises nothing itself, so text only reaches the
            // view through this method.
            TriggerPropertyChanged(nameof(ClockInfo));
        }
    }
}
