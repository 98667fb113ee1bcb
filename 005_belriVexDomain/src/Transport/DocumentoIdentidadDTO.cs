/*
 * Carries an identity document type as a code, an integer id, a full name and a short name, with
 * no validation.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DocumentoIdentidadDTO
    {
        public string Codigo { get; set; }
        public int DocumentoIdentidadId { get; set; }
        public string Nombre { get; set; }
        public string NombreCorto { get; set; }
    }
}
