/*
 * Plain data holder with three text fields, including a due date kept as a string, and a decimal
 * amount.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class FormaPagoStore
    {
        public string Descripcion { get; set; }
        public string FechaVencimiento { get; set; }
        public string MedioPago { get; set; }
        public decimal Monto { get; set; }
    }
}
