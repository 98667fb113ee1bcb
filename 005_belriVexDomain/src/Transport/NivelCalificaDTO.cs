/*
 * Carries a rating level row for a product: counter, percentage and ordering. Porcentaje is a
 * decimal that is not checked against any range, and TipoOrden is free text.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class NivelCalificaDTO
    {
        public int BienServicioId { get; set; }
        public int CalificacionId { get; set; }
        public int Contador { get; set; }
        public int NivelClasificaId { get; set; }
        public int Orden { get; set; }
        public decimal Porcentaje { get; set; }
        public string TipoOrden { get; set; }
    }
}
