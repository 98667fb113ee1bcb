/*
 * Carries a warehouse movement header. BienControlDTOs and OrderItemList are strings rather than
 * lists, so item data travels in a serialized form that callers must produce and parse.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MovimientoAlmacenDTO
    {
        public int AlmacenId { get; set; }
        public string BienControlDTOs { get; set; }
        public string Codigo { get; set; }
        public string EstadoOperacion { get; set; }
        public string OrderItemList { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int SucursalId { get; set; }
    }
}
