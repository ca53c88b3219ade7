/*
 * Builds a reminder sentence from three bound values: an info object, a byte count and the time
 * since the last clean. Three parts go to StringFormatEmulator, which also receives the same
 * converter parameter: the info property that parameter names, the formatted byte count and a
 * whole number of days. Any failure yields an empty string instead of an exception.
 */
using System;
using System.Text;
using System.Windows.Data;
using Common.Converters;
using CleanMyPC.Converters;

namespace ReminderSystem.Converters.RareConverters
{
    public class RegularCleanWithSizeReminderTextFormer : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result;
            try
            {
                object smartCleanInfo = values[0];
                object collectedInfoPropertyName = parameter;
                object collectedBytesCount = values[1];
                TimeSpan? daysFromLastClean = values[2] as TimeSpan?;

                object part1 = PropertyValueExtractor.Instance.Convert(
                    new object[] { smartCleanInfo, collectedInfoPropertyName },
                    targetType, null, culture);
                object part2 = Common.Converters.BytesCountToStringConverter.Instance.Convert(new object[] { collectedBytesCount, smartCleanInfo },
                    targetType, null, culture);
                // A missing or non-TimeSpan third value counts as 7 days; otherwise fractional
                // days are truncated, so 10.5 days gives 10.
                int part3 = daysFromLastClean == null ? (int)TimeSpan.FromDays(7).TotalDays : (int)((TimeSpan)daysFromLastClean).TotalDays;

                result = System.Convert.ToString(StringFormatEmulator.Instance.Convert(new object[] { part1, part2, part3 },
                    targetType, parameter, culture));
            }
            catch (Exception)
            {
                // Fewer than three values or a failing inner converter end here, showing blank
                // text rather than breaking the binding.
                result = string.Empty;
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
