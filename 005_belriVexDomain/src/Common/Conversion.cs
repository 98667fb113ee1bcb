/*
 * Spells a decimal amount in uppercase Spanish words for printed documents. Enletras handles
 * rounding, sign and cents, then passes the whole part to Numero. Numero splits it recursively
 * into millions, thousands, hundreds and tens, and looks up the words in three fixed tables.
 * Apocope trims the final O before MIL or MILLONES.
 */
using System;

namespace belriVex.Common
{
    public static class Conversion
    {
        /// <summary>
        /// Indexed directly by the values 0 to 29, because every number up to twenty-nine is a
        /// single word; Numero never reads index 0, since every zero remainder is skipped before
        /// the lookup.
        /// </summary>
        private static readonly string[] Unidades = { "", "UNO", "DOS", "TRES", "CUATRO", "CINCO", "SEIS", "SIETE", "OCHO", "NUEVE",
            "DIEZ", "ONCE", "DOCE", "TRECE", "CATORCE", "QUINCE", "DIECISEIS", "DIECISIETE", "DIECIOCHO", "DIECINUEVE",
            "VEINTE", "VEINTIUNO", "VEINTIDOS", "VEINTITRES", "VEINTICUATRO", "VEINTICINCO", "VEINTISEIS", "VEINTISIETE", "VEINTIOCHO", "VEINTINUEVE" };
        private static readonly string[] Decenas = { "", "", "", "TREINTA", "CUARENTA", "CINCUENTA", "SESENTA", "SETENTA", "OCHENTA", "NOVENTA" };
        private static readonly string[] Centenas = { "", "CIENTO", "DOSCIENTOS", "TRESCIENTOS", "CUATROCIENTOS", "QUINIENTOS",
            "SEISCIENTOS", "SETECIENTOS", "OCHOCIENTOS", "NOVECIENTOS" };

        /// <summary>
        /// Importe en letras como se imprime en los comprobantes: 123.45 → "CIENTO VEINTITRES CON 45/100".
        /// La moneda no se incluye.
        /// </summary>
        public static string Enletras(decimal importe)
        {
            // Rounding first keeps the cents exact: 2.005 becomes 2.01, so entero is 2 and
            // centimos is 1, which prints as 01.
            importe = Math.Round(importe, 2, MidpointRounding.AwayFromZero);
            var signo = importe < 0 ? "MENOS " : string.Empty;
            importe = Math.Abs(importe);
            var entero = (long)Math.Truncate(importe);
            var centimos = (int)((importe - entero) * 100);
            var letras = entero == 0 ? "CERO" : Numero(entero);
            return signo + letras + " CON " + centimos.ToString("00") + "/100";
        }

        private static string Numero(long n)
        {
            if (n >= 1000000)
            {
                long millones = n / 1000000, resto = n % 1000000;
                // For 21000000, millones is 21, Numero gives VEINTIUNO, and Apocope turns that
                // into VEINTIUN MILLONES; exactly 1000000 gives UN MILLON.
                var texto = millones == 1 ? "UN MILLON" : Apocope(Numero(millones)) + " MILLONES";
                return resto == 0 ? texto : texto + " " + Numero(resto);
            }
            if (n >= 1000)
            {
                long miles = n / 1000, resto = n % 1000;
                var texto = miles == 1 ? "MIL" : Apocope(Numero(miles)) + " MIL";
                return resto == 0 ? texto : texto + " " + Numero(resto);
            }
            if (n >= 100)
            {
                if (n == 100) return "CIEN";
                return Centenas[n / 100] + (n % 100 == 0 ? string.Empty : " " + Numero(n % 100));
            }
            // Handles 30 to 99: 45 gives CUARENTA Y CINCO, and 40 gives CUARENTA alone.
            if (n >= 30)
                return Decenas[n / 10] + (n % 10 == 0 ? string.Empty : " Y " + Unidades[n % 10]);
            return Unidades[n];
        }

        // "UNO" delante de MIL/MILLONES se dice "UN" (VEINTIUN MIL, TREINTA Y UN MILLONES).
        private static string Apocope(string texto)
        {
            return texto.EndsWith("UNO") ? texto.Substring(0, texto.Length - 1) : texto;
        }
    }
}
