using System;
using System.Globalization;
using DevExpress.Data;

namespace TallaNix
{
    public static class UiUtils
    {
        /// <summary>
        /// Converts a property value to what a column of the given unbound type shows; a bound or
        /// object column shows the value as it is.
        /// </summary>
        public static object PrepareCellValue(UnboundColumnType type, object value)
        {
            if (value == null)
                return null;

            switch (type)
            {
                case UnboundColumnType.Integer:
                    return Convert.ToInt32(value, CultureInfo.CurrentCulture);
                case UnboundColumnType.Decimal:
                    return Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                case UnboundColumnType.DateTime:
                    return Convert.ToDateTime(value, CultureInfo.CurrentCulture);
                case UnboundColumnType.String:
                    return Convert.ToString(value, CultureInfo.CurrentCulture);
                case UnboundColumnType.Boolean:
                    return Convert.ToBoolean(value, CultureInfo.CurrentCulture);
                default:
                    return value;
            }
        }
    }
}
