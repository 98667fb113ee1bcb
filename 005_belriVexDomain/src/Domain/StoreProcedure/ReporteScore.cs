/*
 * Holds one report row that pairs a client, by id, document number and name, with an item, by id,
 * code and description, and the quantity for that pair.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class ReporteScore
    {
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public string Denominacion { get; set; }
        public string Descripcion { get; set; }
        public string NumeroDocumento { get; set; }
    }
}
