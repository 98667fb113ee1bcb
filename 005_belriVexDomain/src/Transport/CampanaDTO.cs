/*
 * Carries a campaign with name, description, start, end and creation dates, two status strings and
 * large and small URLs; nothing here checks that FechaFinal follows FechaInicio.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CampanaDTO
    {
        public int CampanaId { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public string EstadoBaja { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaFinal { get; set; }
        public DateTime FechaInicio { get; set; }
        public string Nombre { get; set; }
        public string UrlMax { get; set; }
        public string UrlMin { get; set; }
    }
}
