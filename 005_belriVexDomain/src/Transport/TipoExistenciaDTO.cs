/*
 * Holds one existence type's numeric key and name for transfer.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoExistenciaDTO
    {
        public int TipoExistenciaId { get; set; }
        public string Nombre { get; set; }
    }
}
