/*
 * Inverts a boolean for bindings whose target is bool or Visibility. ProvideValue returns the
 * instance, so the converter can be used inline in XAML.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Plugin.UI.Converters
{
    /// <summary>
    /// 布尔类型取反
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class UnBooleanConvert : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || targetType == typeof(object))
            {
                return value;
            }

            // Other target types, and non-bool values for these two targets, are returned
            // unchanged.
            if (targetType != typeof(bool) && targetType != typeof(Visibility))
            {
                return value;
            }

            if (value is bool target)
            {
                if (targetType == typeof(bool))
                {
                    return !target;
                }
                else if (targetType == typeof(Visibility))
                {
                    // True hides the element as Collapsed, which takes no layout space, and false
                    // shows it.
                    return target ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            return value;
        }

        /// <summary>
        /// Hands the value back as given, so a two-way bound bool is not inverted on the way back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
