/*
 * Header with a cost, a date range, a state and winner text, whose participant rows are in
 * SorteoItem. Alternativa and Opciones are plain ints and Ganador is a string, so nothing here
 * links the winner to a record.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Sorteo
    {
        public int SorteoId { get; set; }
        public int Alternativa { get; set; }
        public decimal Costo { get; set; }
        public string Descripcion { get; set; }
        public string EstadoSorteo { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaFinal { get; set; }
        public DateTime FechaInicio { get; set; }
        public string Ganador { get; set; }
        public int Opciones { get; set; }
        public virtual ICollection<SorteoItem> SorteoItem { get; set; }
    }
}
