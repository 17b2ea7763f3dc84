/*
 * Parses color text with WPF's ColorConverter, such as "#FF0000" or "Red". IsColor turns any parse
 * failure into false, while ConvertToColor lets the converter's exception through.
 */
using System.Windows.Media;

namespace Plugin.UI.Converters
{
    /// <summary>
    /// 颜色字符串扩展
    /// </summary>
    public static class ColorExtension
    {
        /// <summary>
        /// 是否是颜色字符串
        /// </summary>
        public static bool IsColor(this string text)
        {
            try
            {
                return ColorConverter.ConvertFromString(text) is Color;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 转换为颜色
        /// </summary>
        public static Color ConvertToColor(string text)
        {
            return (Color)ColorConverter.ConvertFromString(text);
        }
    }
}
