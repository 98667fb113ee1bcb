/*
 * Carries a transfer mode as a code, an integer id and a description; GuiaRemisionDTO references
 * it.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ModalidadTrasladoDTO
    {
        public string Codigo { get; set; }
        public int ModalidadTrasladoId { get; set; }
        public string Descripcion { get; set; }
    }
}
