/*
 * Describes one draw: its cost, start, end and creation dates, winner text, option counts and
 * status string, with its entries in sorteoItemDTOList. That list has no initializer, so it is
 * null until a caller assigns one.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SorteoDTO
    {
        public int Alternativa { get; set; }
        public decimal Costo { get; set; }
        public string Descripcion { get; set; }
        public string EstadoSorteo { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaFinal { get; set; }
        public DateTime FechaInicio { get; set; }
        public string Ganador { get; set; }
        public int Opciones { get; set; }
        public int SorteoId { get; set; }
        public List<SorteoItemDTO> sorteoItemDTOList { get; set; }
    }
}
