using System;
using System.Globalization;

namespace Valdeto.Selrazo.Utilites
{
    /// <summary>
    /// Общие преобразования
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// Дата из строки точно в указанном формате, иначе null
        /// </summary>
        public static DateTime? ToDateTime(string value, string format)
        {
            DateTime result;

            if (!string.IsNullOrEmpty(value)
                && DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return null;
        }
    }
}
