/*
 * Carries an item feature with a name, description and notes; CaracteristicaPadreId and PadreId
 * both hold a Padre link, one nullable and one a plain int that reads 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CaracteristicaDTO
    {
        public int? AtributoId { get; set; }
        public int BienServicioId { get; set; }
        public int CaracteristicaId { get; set; }
        public int? CaracteristicaPadreId { get; set; }
        public string Descripcion { get; set; }
        public string Nombre { get; set; }
        public string Observacion { get; set; }
        public int PadreId { get; set; }
    }
}
