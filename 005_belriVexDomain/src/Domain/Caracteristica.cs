/*
 * Holds one named characteristic of a BienServicio. It can be tied to an Atributo, and its
 * nullable CaracteristicaPadreId can point at another characteristic.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Caracteristica
    {
        public int CaracteristicaId { get; set; }
        public virtual Atributo Atributo { get; set; }
        public int? AtributoId { get; set; }
        public int BienServicioId { get; set; }
        public int? CaracteristicaPadreId { get; set; }
        public string Descripcion { get; set; }
        public string Nombre { get; set; }
        public string Observacion { get; set; }
    }
}
