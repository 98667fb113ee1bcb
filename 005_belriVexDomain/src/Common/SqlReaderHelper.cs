/*
 * Reads one named column from a data reader and converts it to the requested type.
 */
using System;
using System.Data.Common;
using System.Globalization;

namespace belriVex.Common
{
    public static class SqlReaderHelper
    {
        /// <summary>Valor de la columna convertido a T; default(T) si es DBNull.</summary>
        public static T GetValue<T>(DbDataReader reader, string column)
        {
            object value = reader[column];
            if (value == null || value is DBNull)
                return default(T);
            if (value is T typed)
                return typed;
            // For a nullable target such as int?, the value is converted to int, using invariant
            // culture for strings and numbers.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
