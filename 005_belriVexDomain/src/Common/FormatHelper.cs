namespace belriVex.Common
{
    public static class FormatHelper
    {
        /// <summary>"1", "true", "S" o "SI" (sin distinguir mayúsculas) son verdadero; lo demás, falso.</summary>
        public static bool StringToBoolean(string value)
        {
            switch ((value ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "1":
                case "TRUE":
                case "S":
                case "SI":
                    return true;
                default:
                    return false;
            }
        }
    }
}
