using System;

namespace belriVex.Common
{
    /// <summary>Error de negocio cuyo mensaje se muestra al usuario.</summary>
    public class ExceptionHandlers : Exception
    {
        public ExceptionHandlers(string message) : base(message)
        {
        }
    }
}
