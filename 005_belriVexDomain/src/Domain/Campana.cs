/*
 * Campaign record with a name, a description, start, end and creation dates, and EstadoBaja kept
 * as text.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Campana
    {
        public int CampanaId { get; set; }
        public string Descripcion { get; set; }
        public string EstadoBaja { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaFinal { get; set; }
        public DateTime FechaInicio { get; set; }
        public string Nombre { get; set; }
    }
}
