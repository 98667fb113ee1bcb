/*
 * Describes one printed line of a commercial document. Every value is already flattened to strings
 * and decimals, so a report can bind the line without further lookups. EntidadViewModel.listItem
 * holds a list of these, and the amounts are stored rather than derived from Cantidad and
 * ValorUnitario.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.Reportes
{
    public class DocumentoDetalleViewModel
    {
        public decimal Cantidad { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public int Id { get; set; }
        public string Image { get; set; }
        public string Img { get; set; }
        public decimal Importe { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal SubTotal { get; set; }
        public string UnidadMedida { get; set; }
        public string Url { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
