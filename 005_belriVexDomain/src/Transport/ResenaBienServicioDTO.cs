/*
 * Holds one review of a good or service, linked only through the BienServicioId key, with name,
 * description and observation text.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ResenaBienServicioDTO
    {
        public int BienServicioId { get; set; }
        public string Descripcion { get; set; }
        public string Nombre { get; set; }
        public string Observacion { get; set; }
        public int ResenaBienServicioId { get; set; }
    }
}
