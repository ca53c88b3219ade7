using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.Converters
{
    /// <summary>
    /// Expects values [byte count, texts object] and gives the count in the largest unit that fits,
    /// for example "1.5 Gb"; the unit words Gb, Mb, Kb, B and, for no bytes, ZeroBytesCount are read
    /// from the texts object.
    /// </summary>
    public class BytesCountToStringConverter : IMultiValueConverter
    {
        public static readonly BytesCountToStringConverter Instance = new BytesCountToStringConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double bytes = System.Convert.ToDouble(values[0], CultureInfo.InvariantCulture);
            object texts = values[1];
            if (bytes == 0)
                return Text(texts, "ZeroBytesCount");

            string unit = "B";
            string[] units = { "Kb", "Mb", "Gb" };
            for (int i = 0; i < units.Length && bytes >= 1024; i++)
            {
                bytes /= 1024;
                unit = units[i];
            }
            return bytes.ToString("0.#", culture) + " " + Text(texts, unit);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static object Text(object texts, string name)
        {
            return PropertyValueExtractor.Instance.Convert(new object[] { texts, name }, typeof(string), null, CultureInfo.InvariantCulture);
        }
    }
}
