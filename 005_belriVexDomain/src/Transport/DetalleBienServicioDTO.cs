/*
 * Carries a named detail entry attached to a product or service through BienServicioId, with
 * free-text description and observation and no validation.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DetalleBienServicioDTO
    {
        public int BienServicioId { get; set; }
        public string Descripcion { get; set; }
        public int DetalleBienServicioId { get; set; }
        public string Nombre { get; set; }
        public string Observacion { get; set; }
    }
}
