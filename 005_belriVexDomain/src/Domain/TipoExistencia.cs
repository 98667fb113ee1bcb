/*
 * Defines a lookup of TipoExistencia values, each an id and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoExistencia
    {
        public int TipoExistenciaId { get; set; }
        public string Nombre { get; set; }
    }
}
