/*
 * Helpers for MVC views and requests. One turns any sequence into dropdown items with an optional
 * leading entry. Two read form JSON into string dictionaries, and two build URL query strings. The
 * JSON readers share Parse, which keeps dates and numbers as written, and ToDictionary with
 * TokenText, which turn every property value into text. ConcatParamUri builds on ConcatParams.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace belriVex.Common
{
    public static class WebHelper
    {
        /// <summary>
        /// Convierte una lista en elementos de un combo. Marca como seleccionado el elemento cuyo valor es
        /// <paramref name="selected"/> y, si <paramref name="includeFirstElementBank"/>, antepone el primer
        /// elemento que indica <paramref name="first"/> (con valor vacío).
        /// </summary>
        public static List<SelectListItem> ToSelectListItem<T>(this IEnumerable<T> source, Func<T, string> value, Func<T, string> text,
            SelectListFirstElementType first = SelectListFirstElementType.None, string selected = "", bool includeFirstElementBank = true)
        {
            // A null source yields an empty list, which can still receive the leading entry below.
            var items = (source ?? Enumerable.Empty<T>()).Select(x =>
            {
                // Each value selector runs once per item, and Selected uses an exact,
                // case-sensitive string comparison; an empty selected marks nothing.
                var itemValue = value(x);
                return new SelectListItem
                {
                    Value = itemValue,
                    Text = text(x),
                    Selected = !string.IsNullOrEmpty(selected) && itemValue == selected
                };
            }).ToList();

            var firstText = FirstElementText(first);
            // The leading entry is inserted at index 0 with an empty Value. BlankSpace still
            // inserts it, with empty text, while the none-like types return null and skip it.
            if (includeFirstElementBank && firstText != null)
                items.Insert(0, new SelectListItem { Value = string.Empty, Text = firstText });
            return items;
        }

        public static List<SelectListItem> ToSelectListItem<T>(this IEnumerable<T> source, Func<T, string> value, Func<T, string> text,
            SelectListFirstElementType first, bool includeFirstElementBank)
        {
            // Passes an empty selected, so no item comes back marked.
            return ToSelectListItem(source, value, text, first, string.Empty, includeFirstElementBank);
        }

        private static string FirstElementText(SelectListFirstElementType first)
        {
            switch (first)
            {
                case SelectListFirstElementType.None:
                case SelectListFirstElementType.NONE:
                case SelectListFirstElementType.Nothing:
                case SelectListFirstElementType.Ninguno:
                case SelectListFirstElementType.First:
                    return null;
                case SelectListFirstElementType.Todos:
                case SelectListFirstElementType.ALL:
                    return "--Todos--";
                case SelectListFirstElementType.BlankSpace:
                    return string.Empty;
                // Any type not listed above falls back to --Seleccione--.
                default:
                    return "--Seleccione--";
            }
        }

        /// <summary>Lee el JSON de un formulario (objeto campo → valor) como diccionario de textos.</summary>
        public static Dictionary<string, string> JsonToDictionary(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return new Dictionary<string, string>();
            // The root must be a JSON object; an array or scalar root fails the cast.
            return ToDictionary((JObject)Parse(json));
        }

        /// <summary>Lee un arreglo JSON de objetos campo → valor (filas de una grilla).</summary>
        public static JsonRowList JsonToArrayDictionary(string json)
        {
            var rows = new JsonRowList();
            if (string.IsNullOrWhiteSpace(json))
                return rows;
            var token = Parse(json);
            // An array gives one row per object element, and a single object becomes a one-row
            // list.
            IEnumerable<JObject> objects = token is JArray array ? array.Children<JObject>() : (IEnumerable<JObject>)new[] { (JObject)token };
            rows.AddRange(objects.Select(ToDictionary));
            return rows;
        }

        // Fechas y decimales se leen tal como vienen escritos en el formulario.
        private static JToken Parse(string json)
        {
            // Because decimals are parsed as decimal, 0.10 keeps its scale and comes back as 0.10
            // rather than 0.1; date-like strings stay strings.
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal })
                return JToken.ReadFrom(reader);
        }

        private static Dictionary<string, string> ToDictionary(JObject obj)
        {
            var dictionary = new Dictionary<string, string>();
            foreach (var property in obj.Properties())
                dictionary[property.Name] = TokenText(property.Value);
            return dictionary;
        }

        private static string TokenText(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined:
                    // A JSON null reads as an empty string, so it cannot be told apart from an
                    // empty text value.
                    return string.Empty;
                case JTokenType.Object:
                case JTokenType.Array:
                    // Nested objects and arrays come back as compact JSON text rather than being
                    // flattened.
                    return token.ToString(Formatting.None);
                default:
                    return ((JValue)token).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Arma "clave=valor&amp;..." codificado para URL (sin el "?").</summary>
        public static string ConcatParams(Dictionary<string, object> parameters)
        {
            // A null dictionary gives an empty string. Keys and values are percent-encoded, so a
            // value "a b" becomes a%20b, and values are formatted with invariant culture.
            return string.Join("&", (parameters ?? new Dictionary<string, object>()).Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture) ?? string.Empty)));
        }

        /// <summary>Arma la cadena de consulta "?clave=valor&amp;..." (vacía si no hay parámetros).</summary>
        public static string ConcatParamUri(Dictionary<string, object> parameters)
        {
            var query = ConcatParams(parameters);
            // The ? is added only when there is at least one parameter.
            return query.Length == 0 ? string.Empty : "?" + query;
        }
    }
}
