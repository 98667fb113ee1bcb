/*
 * Carries a district with its province link, plus Provincia and Departamento as plain name
 * strings. These strings are stored separately and are not derived from ProvinciaDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DistritoDTO
    {
        public string Departamento { get; set; }
        public int DistritoId { get; set; }
        public string Nombre { get; set; }
        public string Provincia { get; set; }
        public ProvinciaDTO ProvinciaDTO { get; set; }
        public int ProvinciaId { get; set; }
        public string Ubigeo { get; set; }
    }
}
