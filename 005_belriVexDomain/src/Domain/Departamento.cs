/*
 * Geographic level above Provincia; each row belongs to one Pais through the required PaisId and
 * has a code and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Departamento
    {
        public int DepartamentoId { get; set; }
        public int PaisId { get; set; }
        public virtual Pais Pais { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
