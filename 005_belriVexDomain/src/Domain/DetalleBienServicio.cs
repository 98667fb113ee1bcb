/*
 * Named detail entry attached to one BienServicio through the required BienServicioId, with a
 * free-text description and remarks.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DetalleBienServicio
    {
        public int DetalleBienServicioId { get; set; }
        public int BienServicioId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Observacion { get; set; }
    }
}
