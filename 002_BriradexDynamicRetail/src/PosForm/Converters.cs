using System;
using System.Globalization;
using System.Windows.Data;

namespace Briradex.DynamicRetail.PosForm
{
    /// <summary>
    /// Shows only the date of a date column. The table stores every field as a string written with
    /// the invariant culture; text that does not read as a date is shown as it is, DBNull as
    /// nothing.
    /// </summary>
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            DateTime date;
            if (text == null)
                return string.Empty;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date.ToShortDateString();
            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Shows nothing for a zero (for example "0" or "0.00") or DBNull; other text of a number
    /// column is shown as it is.
    /// </summary>
    public class BlankZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            decimal number;
            if (text == null || (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number) && number == 0))
                return string.Empty;
            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
