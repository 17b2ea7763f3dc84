/*
 * Masks a string for display by replacing about its middle third with four asterisks. ProvideValue
 * returns the instance itself, so the converter can be written inline in XAML.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;

namespace Plugin.UI.Converters
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HidePhoneNumberConvert : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null values and bindings to an object target pass through unmasked.
            if (value == null || targetType == typeof(object))
            {
                return value;
            }

            if (targetType != typeof(string))
            {
                return value;
            }

            var phone = value as string;

            if (phone != null)
            {
                int count = phone.Length;
                if (count > 0)
                {
                    // For an 11-character number, num is Math.Round(3.67) = 4 and next is 11 - 8 =
                    // 3, so 13800138000 shows as 138****8000. A 1-character string gives num 0 and
                    // is returned as is. The mask is always four asterisks, however many
                    // characters are removed.
                    int num = (int)Math.Round(count / 3.0);
                    if (num > 0)
                    {
                        int next = count - 2 * num;
                        value = phone.Remove(next, num).Insert(next, "****");
                    }
                }
            }

            return value;
        }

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
