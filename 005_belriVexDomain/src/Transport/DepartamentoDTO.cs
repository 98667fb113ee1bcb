/*
 * Carries a department with its name and a nullable PaisId, so a department may have no country
 * reference; PaisDTO is filled independently of that id.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DepartamentoDTO
    {
        public int DepartamentoId { get; set; }
        public string Nombre { get; set; }
        public PaisDTO PaisDTO { get; set; }
        public int? PaisId { get; set; }
    }
}
