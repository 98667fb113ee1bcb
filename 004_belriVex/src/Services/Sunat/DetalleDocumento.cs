using System;
using System.Collections.Generic;

namespace belriVex.Services.Sunat
{
    public class DetalleDocumento
    {
        public decimal Cantidad { get; set; }
        public string CodigoItem { get; set; }
        public string Descripcion { get; set; }
        public decimal Descuento { get; set; }
        public int Id { get; set; }
        public decimal Impuesto { get; set; }
        public decimal ImpuestoSelectivo { get; set; }
        public decimal OtroImpuesto { get; set; }
        public string PlacaVehiculo { get; set; }
        public decimal PrecioGravada { get; set; }
        public decimal PrecioReferencial { get; set; }
        public decimal PrecioUnitario { get; set; }
        public string TipoImpuesto { get; set; }
        public string TipoPrecio { get; set; }
        public decimal TotalVenta { get; set; }
        public string UnidadMedida { get; set; }
    }
}
