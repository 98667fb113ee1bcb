/*
 * Builds DTO lists and a printable report model from GuiaRemisionBien rows read through the
 * repository. ListarGuiaRemision and the paged SearchFor pass their parameters to the repository
 * and convert the domain result with AutoMapper's static Mapper. ReporteGuiaRemision loads every
 * item row of one guia and reads the header from the first row. It downloads the issuing company's
 * logo through the storage service and fills an EntidadViewModel with header fields, rounded
 * totals and a numbered item list. DeleteItem forwards an id to the repository. Any exception from
 * the repository, the mapper or the download is rethrown to the caller.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Common;
using belriVex.Transport.ViewModel;
using belriVex.Transport.Reportes;

namespace belriVex.Services
{
    public class GuiaRemisionBienService : IEntityServiceBase<GuiaRemisionBienDTO>, IGuiaRemisionBienService
    {
        /// <summary>
        /// Source of all reads and deletes in this class. The constructor sets it once.
        /// </summary>
        private IGuiaRemisionBienRepository guiaRemisionBienRepository;
        /// <summary>
        /// Used by ReporteGuiaRemision, which fetches the logo bytes through it.
        /// </summary>
        private IAwsAzureService awsAzureService;

        public GuiaRemisionBienService(IGuiaRemisionBienRepository guiaRemisionBienRepository, IAwsAzureService awsAzureService)
        {
            this.guiaRemisionBienRepository = guiaRemisionBienRepository;
            this.awsAzureService = awsAzureService;
        }

        public void Create(GuiaRemisionBienDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(GuiaRemisionBienDTO entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Removes one item row by id. The returned DTO is a new, empty instance and carries no
        /// data from the deleted row.
        /// </summary>
        public GuiaRemisionBienDTO DeleteItem(int id)
        {
            try
            {
                guiaRemisionBienRepository.DeleteItem(id);
                return new GuiaRemisionBienDTO();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public GuiaRemisionBienDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(GuiaRemisionBienDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<GuiaRemisionBienDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<GuiaRemisionBienDTO> ListarGuiaRemision(Dictionary<string, object> parameters)
        {
            try
            {
                // The repository's sequence is mapped element by element to DTOs and copied into a
                // list before it is returned.
                return Mapper.Map<IEnumerable<GuiaRemisionBien>,IEnumerable<GuiaRemisionBienDTO>>(guiaRemisionBienRepository.ListarGuiaRemision(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public EntidadViewModel ReporteGuiaRemision(int guiaRemisionId)
        {
            EntidadViewModel entityView = new EntidadViewModel();
            try
            {
                // Each row in the result is an item line that also carries its parent
                // GuiaRemision. First throws InvalidOperationException when the sequence is empty,
                // so a guia with no item rows cannot be reported.
                var reporte = guiaRemisionBienRepository.ReporteGuiaRemision(guiaRemisionId);
                // All header data below is read from the first row's GuiaRemision only.
                var guia = reporte.First().GuiaRemision;

                // The logo is located by the issuing company's RUC number, the LOGO route and the
                // stored logo file name. These all come from PeriodoEmpresa.Sucursal.Empresa, not
                // from guia.Empresa.
                AwsFileUpload fileModel = new AwsFileUpload()
                {
                    NroDocumento = guia.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc,
                    Ruta = RutasDocumento.LOGO,
                    Filename = guia.PeriodoEmpresa.Sucursal.Empresa.Logo

                };

                // The downloaded bytes are stored as-is in LogoImg. The file name also goes into
                // empresaView.LogoTipo.
                byte[] logoEncode = awsAzureService.AmazonS3Download(fileModel);
                // Produces "Departamento - Provincia - Distrito". For example, departamento A,
                // provincia B and distrito C give "A - B - C".
                var ubicacionPartida = guia.Distrito.Provincia.Departamento.Nombre + " - " + guia.Distrito.Provincia.Nombre + " - " + guia.Distrito.Nombre;
                // Same format as the origin, but built from DistritoDest. Its full chain, up to
                // Departamento, must be loaded.
                var ubicacionDestino = guia.DistritoDest.Provincia.Departamento.Nombre + " - " + guia.DistritoDest.Provincia.Nombre + " - " + guia.DistritoDest.Nombre;

                entityView.LogoImg = logoEncode;
                entityView.empresaView.RazonSocial = guia.PeriodoEmpresa.Sucursal.Empresa.RazonSocial;
                entityView.empresaView.NumeroDocumento = guia.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc;
                entityView.empresaView.Direccion = guia.PeriodoEmpresa.Sucursal.Empresa.Direccion;
                entityView.empresaView.Telefono = guia.PeriodoEmpresa.Sucursal.Empresa.Telefono;
                entityView.empresaView.LogoTipo = guia.PeriodoEmpresa.Sucursal.Empresa.Logo;
                entityView.Codigo = guia.Codigo;
                entityView.NroDocumento = guia.NroDocumento;
                entityView.MotivoTraslado = guia.ConceptoTraslado.Descripcion;
                // A custom format string is used. "/" in it is the current culture's date
                // separator. A FechaPartida without a value leaves the view field null instead of
                // formatting a default date.
                entityView.FechaEmision = guia.FechaEmision.ToString("dd/MM/yyyy");
                entityView.FechaPartida = guia.FechaPartida.HasValue ? guia.FechaPartida.Value.ToString("dd/MM/yyyy") : null;
                // Cliente may be null. The null-conditional operator then leaves the three client
                // fields null. Empresa, Vehiculo and Conductor below are dereferenced directly, so
                // each must be loaded.
                entityView.clienteView.RazonSocial = (guia.Cliente?.RazonSocial);
                entityView.clienteView.NumeroDocumento = guia.Cliente?.NumeroDocumento;
                entityView.clienteView.Direccion = guia.Cliente?.NombreVia;
                // The free-text place is joined to the district chain with one space. The view
                // member name LugarLlegaga is used as it stands.
                entityView.LugarPartida = guia.LugarPartida + " " + ubicacionPartida;
                entityView.LugarLlegaga = guia.LugarLlegada + " " + ubicacionDestino;
                // Carrier data comes from guia.Empresa, which is separate from the issuing company
                // reached through PeriodoEmpresa.
                entityView.RazonSocialTransportista = guia.Empresa.RazonSocial;
                entityView.RucTransportista = guia.Empresa.NumeroRuc;
                entityView.DireccionTransportista = guia.Empresa.Direccion;
                entityView.MarcaPlacaVehiculo = guia.Vehiculo.Marca;
                entityView.NroPlacaVehiculo = guia.NumeroPlaca;
                entityView.NumeroLicencia = guia.Conductor.NumeroLicencia;
                // AwayFromZero sends midpoints up in magnitude. For example, 2.345 becomes 2.35,
                // where the default banker's rounding would give 2.34.
                entityView.Descuento = Math.Round(guia.Descuento,2,MidpointRounding.AwayFromZero);
                entityView.SubTotal = Math.Round(guia.SubTotal,2,MidpointRounding.AwayFromZero);
                entityView.MontoImpuesto = Math.Round(guia.TotalImpuesto,2,MidpointRounding.AwayFromZero);
                entityView.MontoTotal = Math.Round(guia.MontoTotal,2,MidpointRounding.AwayFromZero);
                // The lambda captures this counter and increments it for each row. Because ToList
                // enumerates at once, the Ids come out as 1, 2, 3… in repository row order.
                int ind = 1;
                entityView.listItem = reporte.Select(x => new DocumentoDetalleViewModel
                {
                    Id = ind++,
                    Codigo = x.BienServicio.CodigoComercial,
                    Descripcion = x.BienServicio.Codigo + " - " + x.BienServicio.Descripcion,
                    UnidadMedida = x.BienServicio.UnidadMedida.Abreaviatura,
                    Cantidad = decimal.Round(x.Cantidad, 2, MidpointRounding.AwayFromZero),
                    ValorUnitario = decimal.Round(x.ValorUnitario, 2, MidpointRounding.AwayFromZero),
                    ValorDescuento = decimal.Round(x.ValorDescuento, 2, MidpointRounding.AwayFromZero),
                    ImporteDescuento = decimal.Round(x.ImporteDescuento, 2, MidpointRounding.AwayFromZero),
                    ImporteTotal = decimal.Round(x.ImporteTotal, 2, MidpointRounding.AwayFromZero),
                    
                }).ToList();
                return entityView;
            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        public GuiaRemisionBienDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<GuiaRemisionBienDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Forwards to the paged overload with a page count of 0. The repository decides what 0
            // means.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<GuiaRemisionBienDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // The repository's list is mapped to DTOs and returned as a new list.
                return Mapper.Map<List<GuiaRemisionBien>,List<GuiaRemisionBienDTO>>(guiaRemisionBienRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(GuiaRemisionBienDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
