using Newtonsoft.Json;

namespace belriVex.Services.Sunat
{
    /// <summary>
    /// Required.Always makes Json.NET throw when Codigo or Contenido is missing or null, both when
    /// reading and when writing. Order writes Codigo before Contenido.
    /// </summary>
    public class DatoAdicional
    {
        /// <summary>
        /// Código
        /// </summary>
        [JsonProperty(Order = 1, Required = Required.Always)]
        public string Codigo { get; set; }

        /// <summary>
        /// Contenido
        /// </summary>
        [JsonProperty(Order = 2, Required = Required.Always)]
        public string Contenido { get; set; }
    }

    /// <summary>
    /// Both fields are required in the same way as in DatoAdicional.
    /// </summary>
    public class Direccion
    {
        /// <summary>
        /// Ubigeo
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Ubigeo { get; set; }

        /// <summary>
        /// Dirección completa y detallada
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string DireccionCompleta { get; set; }
    }

    /// <summary>
    /// All three fields must be present and non-null.
    /// </summary>
    public class Discrepancia
    {
        /// <summary>
        /// Número de documento de referencia
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string NroReferencia { get; set; }

        /// <summary>
        /// Tipo de Discrepancia
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Tipo { get; set; }

        /// <summary>
        /// Descripcion
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string Descripcion { get; set; }
    }

    /// <summary>
    /// Order writes NroDocumento before TipoDocumento.
    /// </summary>
    public class DocumentoRelacionado
    {
        /// <summary>
        /// Número de documento
        /// </summary>
        [JsonProperty(Order = 1, Required = Required.Always)]
        public string NroDocumento { get; set; }

        /// <summary>
        /// Tipo de documento
        /// </summary>
        [JsonProperty(Order = 2, Required = Required.Always)]
        public string TipoDocumento { get; set; }
    }
}
