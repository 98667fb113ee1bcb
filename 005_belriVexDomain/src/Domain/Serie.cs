/*
 * Ties a NumeroSerie string to one Almacen and one DocumentoComercial, each given as navigation
 * plus id, with a free-text state.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Serie
    {
        public int SerieId { get; set; }
        public int AlmacenId { get; set; }
        public virtual Almacen Almacen { get; set; }
        public int DocumentoComercialId { get; set; }
        public virtual DocumentoComercial DocumentoComercial { get; set; }
        public string NumeroSerie { get; set; }
        public string Estado { get; set; }
    }
}
