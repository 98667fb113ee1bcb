/*
 * Carries a whole remission guide: header data, the goods in GuiaItemList, origin and destination
 * locations, carrier, driver and vehicle data, and tax totals. Locations come in two parallel
 * sets: origin ids (PaisId, DepartamentoId, ProvinciaId, DistritoId) and destination ids ending in
 * Dest. All of these are nullable, with DistritoDTO and DistritoDTODest as optional nested
 * objects. Many facts are held twice, as an id with a nested DTO or as a reference plus free text,
 * and nothing here keeps the pairs consistent.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class GuiaRemisionDTO
    {
        /// <summary>
        /// AfectaStock is a string and AfectoStock is a bool; they are separate properties, and
        /// either may be set without the other.
        /// </summary>
        public string AfectaStock { get; set; }
        public bool AfectoStock { get; set; }
        public int AlmacenId { get; set; }
        public decimal Cantidad { get; set; }
        public ClienteDTO ClienteDTO { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public ConceptoTrasladoDTO ConceptoTrasladoDTO { get; set; }
        public int ConceptoTrasladoId { get; set; }
        /// <summary>
        /// ConductorDTO and VehiculoDTO hold the linked records, while LicenciaConducir,
        /// NumeroPlaca and MarcaVehiculo are independent strings that may repeat or differ from
        /// them.
        /// </summary>
        public ConductorDTO ConductorDTO { get; set; }
        public int ConductorId { get; set; }
        public string Constancia { get; set; }
        public string Contacto { get; set; }
        public string Correo { get; set; }
        public int? DepartamentoDestId { get; set; }
        public int? DepartamentoId { get; set; }
        public string Direccion { get; set; }
        public string DireccionTransporte { get; set; }
        public DistritoDTO DistritoDTO { get; set; }
        public DistritoDTO DistritoDTODest { get; set; }
        public int? DistritoDestId { get; set; }
        public int? DistritoId { get; set; }
        public DocumentoComercialDTO DocumentoComercialDTO { get; set; }
        public int DocumentoComercialId { get; set; }
        public string EditAction { get; set; }
        public EmpresaDTO EmpresaDTO { get; set; }
        public int EmpresaId { get; set; }
        public string EstadoLetra { get; set; }
        public string EstadoTexto { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// Not nullable, so an unset delivery date reads as DateTime.MinValue, whereas FechaPartida
        /// is nullable and can be absent.
        /// </summary>
        public DateTime FechaEntrega { get; set; }
        public DateTime? FechaPartida { get; set; }
        public string FlagImpuesto { get; set; }
        /// <summary>
        /// Null until assigned, since no initializer creates the list.
        /// </summary>
        public List<GuiaRemisionBienDTO> GuiaItemList { get; set; }
        public int GuiaRemisionId { get; set; }
        public int ImpuestoId { get; set; }
        public string LicenciaConducir { get; set; }
        public string LugarLlegada { get; set; }
        public string LugarPartida { get; set; }
        public string MarcaVehiculo { get; set; }
        public ModalidadTrasladoDTO ModalidadTrasladoDTO { get; set; }
        public int ModalidadTrasladoId { get; set; }
        public decimal MontoTotal { get; set; }
        public string NroDocumento { get; set; }
        public string NumeroContenedor { get; set; }
        public int NumeroPallet { get; set; }
        public string NumeroPlaca { get; set; }
        public string NumeroPuerto { get; set; }
        public string NumeroRuc { get; set; }
        public string NumeroRucTransporte { get; set; }
        public string Observacion { get; set; }
        public string OrdenCompra { get; set; }
        /// <summary>
        /// OrdenCompraId and OrdenId are both nullable, so a guide may reference a purchase order,
        /// an order, both or neither.
        /// </summary>
        public int? OrdenCompraId { get; set; }
        public int? OrdenId { get; set; }
        public int? PaisDestId { get; set; }
        public int? PaisId { get; set; }
        public PeriodoEmpresaDTO PeriodoEmpresaDTO { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public decimal PesoBruto { get; set; }
        public int? ProvinciaDestId { get; set; }
        public int? ProvinciaId { get; set; }
        /// <summary>
        /// Plain string; nothing here generates or checks it.
        /// </summary>
        public string RequestId { get; set; }
        public int SerieId { get; set; }
        public decimal SubTotal { get; set; }
        public int SucursalId { get; set; }
        public string Telefono { get; set; }
        /// <summary>
        /// The tax totals are stored values; nothing here sums them from the lines in GuiaItemList.
        /// </summary>
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        public bool TrasBordo { get; set; }
        public decimal ValorImpuesto { get; set; }
        public VehiculoDTO VehiculoDTO { get; set; }
        public int VehiculoId { get; set; }
    }
}
