/*
 * One goods line of a warehouse movement. It holds quantity and unit value, the StockSistema
 * figure with its Diferencia, an Importe and an optional unit. Diferencia and Importe are stored
 * values, not computed here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class MovimientoAlmacenBien
    {
        public int MovimientoAlmacenBienId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Diferencia { get; set; }
        public DateTime FechaCreacion { get; set; }
        public decimal Importe { get; set; }
        public virtual MovimientoAlmacen MovimientoAlmacen { get; set; }
        public int MovimientoAlmacenId { get; set; }
        public string Observacion { get; set; }
        public decimal StockSistema { get; set; }
        public string TipoMovimiento { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
        public int? UnidadMedidaId { get; set; }
        public int UsuarioCreacionId { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
