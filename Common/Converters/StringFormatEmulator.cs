/*
 * Fills a composite format string, bound as the first value, with the remaining bound values as
 * its arguments, formatted in the binding's culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CleanMyPC.Converters
{
    /// <summary>
    /// Expects values [format, argument...] and gives the format filled with the arguments.
    /// </summary>
    public class StringFormatEmulator : IMultiValueConverter
    {
        public static readonly StringFormatEmulator Instance = new StringFormatEmulator();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With values ["{0} of {1}", 3, 5] the arguments are [3, 5] and the result is "3 of
            // 5"; values needs at least the format.
            object[] arguments = new object[values.Length - 1];
            Array.Copy(values, 1, arguments, 0, arguments.Length);
            return string.Format(culture, System.Convert.ToString(values[0]), arguments);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
