/*
 * One stock-card movement of a good. It holds the date, document type and number, operation
 * string, moved quantity and unit value. It also stores the balance quantity, unit cost and amount
 * with the row rather than computing them from earlier rows.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class KardexProducto
    {
        public int KardexProductoId { get; set; }
        public int BienServicioId { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaMovimiento { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Operacion { get; set; }
        public decimal Cantidad { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal CantidadSaldo { get; set; }
        public decimal CostoUnitSaldo { get; set; }
        public decimal MontoSaldo { get; set; }
    }
}
