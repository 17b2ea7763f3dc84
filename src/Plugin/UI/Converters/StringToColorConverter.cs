/*
 * Turns a color string into a Color for bindings and turns a Color back into its string form, with
 * white as the fallback.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media;

namespace Plugin.UI.Converters
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null falls back to white, while any other non-string value is handed back unchanged.
            // A string that fails IsColor also yields white.
            if (!(value is string text))
            {
                return value ?? Colors.White;
            }
            //解析格式错误时将会返回Color结构
            return text.IsColor() ? ColorExtension.ConvertToColor(text) : Colors.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Color color))
            {
                return "#FFFFFF";
            }

            return color.ToString();
        }
    }
}
