/*
 * Text record with a name, description and observation, tied to a BienServicio only by its plain
 * id, with no navigation property.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class ResenaBienServicio
    {
        public int ResenaBienServicioId { get; set; }
        public int BienServicioId { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Observacion { get; set; }
    }
}
