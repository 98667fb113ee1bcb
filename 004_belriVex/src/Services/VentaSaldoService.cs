/*
 * Creates, updates and reads VentaSaldo records through repositories, converting between DTO and
 * entity with the static AutoMapper mapper, so maps for VentaSaldo, VentaSaldoDTO and their
 * sequences must be configured before any method runs. Creation is the only path with extra logic:
 * it reads the DocumentoComercial, picks a table value from that document's code, asks the
 * period-correlative repository for a folio, and stores the entity with that folio. Update, list
 * and get pass straight through to the VentaSaldo repository, and each one rethrows whatever its
 * body throws.
 */
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class VentaSaldoService : belriVex.Infra.Factory.IEntityServiceBase<VentaSaldoDTO>, IVentaSaldoService
    {
        private IVentaSaldoRepository ventaSaldoRepository;
        private IPeriodoCorrelativoRepository periodoCorrelativoRepository;
        private IDocumentoComercialRepository documentoComercialRepository;

        public VentaSaldoService(IVentaSaldoRepository ventaSaldoRepository, IPeriodoCorrelativoRepository periodoCorrelativoRepository, IDocumentoComercialRepository documentoComercialRepository)
        {
            this.ventaSaldoRepository = ventaSaldoRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
            this.documentoComercialRepository = documentoComercialRepository;
        }

        public VentaSaldoDTO CreateVentaSaldo(VentaSaldoDTO ventaSaldoDTO)
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("documentoComercialId", ventaSaldoDTO.DocumentoComercialId);
                // The document is read first because its Codigo decides which table the folio is
                // drawn from.
                DocumentoComercial documentoComercial = documentoComercialRepository.GetDocumentoComercial(parameters);

                string table = string.Empty;

                // The trimmed Codigo chooses the table sent to OperacionFolio: "01" gives "0015",
                // and "03" and "12" both give "0017". Any other code, or a null Codigo (the
                // null-conditional Trim yields null and falls to default), leaves table as the
                // empty string, which is still passed on.
                switch (documentoComercial.Codigo?.Trim())
                {
                    case "01":
                        table = "0015";
                        break;
                    case "03":
                        table = "0017";
                        break;
                    case "12":
                        table = "0017";
                        break;
                    default:
                        break;
                }

                // The folio request is keyed by tabla, almacenId and documentoComercialId; for
                // example, a document whose Codigo is " 03 " trims to "03" and sends tabla "0017"
                // along with the DTO's AlmacenId.
                Dictionary<string, object> parametersAux = new Dictionary<string, object> { { "tabla", table }, { "almacenId", ventaSaldoDTO.AlmacenId }, { "documentoComercialId", ventaSaldoDTO.DocumentoComercialId } };

                VentaSaldo ventaSaldo = AutoMapper.Mapper.Map<VentaSaldo>(ventaSaldoDTO);
                // The folio is obtained before the insert so the stored entity already carries its
                // Codigo; if OperacionFolio throws, CreateVentaSaldo is never called.
                ventaSaldo.Codigo = periodoCorrelativoRepository.OperacionFolio(parametersAux);
                ventaSaldoRepository.CreateVentaSaldo(ventaSaldo);
                // The caller's DTO is returned carrying the folio assigned to the stored entity.
                ventaSaldoDTO.Codigo = ventaSaldo.Codigo;
                return ventaSaldoDTO;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public VentaSaldoDTO UpdateVentaSaldo(VentaSaldoDTO ventaSaldoDTO)
        {
            try
            {
                // The entity is rebuilt entirely from the DTO, and the same DTO object is returned
                // unchanged, so values the repository sets on the entity do not reach the caller.
                VentaSaldo ventaSaldo = AutoMapper.Mapper.Map<VentaSaldo>(ventaSaldoDTO);
                ventaSaldoRepository.UpdateVentaSaldo(ventaSaldo);
                return ventaSaldoDTO;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<VentaSaldoDTO> ListarVentaSaldo(Dictionary<string, object> parameters)
        {
            try
            {
                // ToList builds the mapped sequence inside the try block, so the caller receives a
                // filled list rather than a deferred sequence.
                return AutoMapper.Mapper.Map<IEnumerable<VentaSaldo>, IEnumerable<VentaSaldoDTO>>(ventaSaldoRepository.ListarVentaSaldo(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public VentaSaldoDTO GetVentaSaldoDTO(Dictionary<string, object> parameters)
        {
            try
            {
                // If GetVentaSaldo returns null, AutoMapper by default maps it to a null DTO
                // rather than an empty one.
                return AutoMapper.Mapper.Map<VentaSaldoDTO>(ventaSaldoRepository.GetVentaSaldo(parameters));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Create(VentaSaldoDTO entity) { throw new NotImplementedException(); }
        public void Delete(VentaSaldoDTO entity) { throw new NotImplementedException(); }
        public VentaSaldoDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<VentaSaldoDTO> entity) { throw new NotImplementedException(); }
        public List<VentaSaldoDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(VentaSaldoDTO entity) { throw new NotImplementedException(); }
    }
}
