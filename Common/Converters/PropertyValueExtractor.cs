using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Converters
{
    /// <summary>
    /// Expects values [object, property name] and gives the value of that property of the object.
    /// </summary>
    public class PropertyValueExtractor : IMultiValueConverter
    {
        public static readonly PropertyValueExtractor Instance = new PropertyValueExtractor();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object source = values[0];
            return source.GetType().GetProperty(System.Convert.ToString(values[1])).GetValue(source, null);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
