/*
 * Transfer-modality lookup with a code and a description, required by every GuiaRemision.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class ModalidadTraslado
    {
        public int ModalidadTrasladoId { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
