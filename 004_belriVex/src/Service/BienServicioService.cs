/*
 * Application service for BienServicio records. It maps DTOs to the BienServicio domain entity
 * with AutoMapper's static Mapper, fills fields the DTO does not carry by querying other
 * repositories, and hands the result to IBienServicioRepository. Reads map the entities back to
 * DTOs. Single inserts draw a Codigo from the period correlative repository inside a
 * TransactionScope, so the code request and the insert commit or roll back together, while the
 * bulk insert builds a full list first and writes it in one repository call. Most methods log
 * failures through the shared static NLog logger and rethrow them.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Repositories.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using System.Threading.Tasks;
using System.Transactions;

namespace belriVex.Service
{
    public class BienServicioService : IEntityServiceBase<BienServicioDTO>, IBienServicioService
    {
        private readonly IBienServicioRepository bienServicioRepository;
        /// <summary>
        /// Supplies the Codigo assigned to records on every insert path.
        /// </summary>
        private readonly IPeriodoCorrelativoRepository periodoCorrelativoRepository;
        private readonly IUnidadMedidaRepository unidadMedidaRepository;
        private readonly IMonedaRepository monedaRepository;
        /// <summary>
        /// Resolves a TipoAfectacion value into the TipoImpuestoId stored on the entity.
        /// </summary>
        private readonly ITipoImpuestoRepository impuestoRepository;
        public BienServicioService(
            IBienServicioRepository bienServicioRepository,
            IPeriodoCorrelativoRepository periodoCorrelativoRepository,
            IUnidadMedidaRepository unidadMedidaRepository,
            IMonedaRepository monedaRepository,
            ITipoImpuestoRepository impuestoRepository)
        {
            this.bienServicioRepository = bienServicioRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
            this.unidadMedidaRepository = unidadMedidaRepository;
            this.monedaRepository = monedaRepository;
            this.impuestoRepository = impuestoRepository;
        }

        /// <summary>
        /// Awaits the repository lookup for the given filters and maps the single entity it returns
        /// to a DTO. The parameter dictionary is passed through unchanged.
        /// </summary>
        public async Task<BienServicioDTO> Caracteristica(Dictionary<string, Object> parameters)
        {
            try
            {
                var model = await bienServicioRepository.Caracteristica(parameters);
                var models = Mapper.Map<BienServicioDTO>(model);
                return models;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // Rethrows after logging, so the caller still sees the failure.
                throw ex;
            }
        }

        /// <summary>
        /// Static, so every instance writes to one logger that NLog names after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public void Create(BienServicioDTO entity)
        {
            // The single "tabla" entry is the only argument given to ObtenerCodigoProducto. Both
            // InsertarBienServicio overloads build the same dictionary.
            var parameters = new Dictionary<string, object>
            {
                { "tabla", "0002" }
            };
            try
            {
                // The code lookup and the insert share one ambient transaction. If Insert throws,
                // Complete is never reached and disposing the scope rolls both back.
                using (TransactionScope scope = new TransactionScope())
                {
                    var mapperEntity = Mapper.Map<BienServicio>(entity);
                    // Codigo is overwritten with the generated value, so any code sent in the DTO
                    // is ignored.
                    mapperEntity.Codigo = periodoCorrelativoRepository.ObtenerCodigoProducto(parameters);
                    bienServicioRepository.Insert(mapperEntity);
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public void Delete(BienServicioDTO entity)
        {
            throw new NotImplementedException();
        }

        public BienServicioDTO GetById(int id)
        {
            try
            {
                var model = bienServicioRepository.GetById(id);
                var dto = Mapper.Map<BienServicioDTO>(model);
                // MonedaId is taken from the first BienAlmacen entry rather than from the mapper.
                // A null or empty BienAlmacen collection leaves it null.
                dto.MonedaId = model.BienAlmacen?.FirstOrDefault()?.MonedaId;
                return dto;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public void Insert(BienServicioDTO entity)
        {

            throw new NotImplementedException();
        }

        public void Insert(List<BienServicioDTO> entity)
        {
            throw new NotImplementedException();
        }

        public void InsertarBienServicio(BienServicioDTO entity)
        {
            var parameters = new Dictionary<string, object>
            {
                { "tabla", "0002" }
            };
            try
            {
                string codigo = string.Empty;
                using (TransactionScope scope = new TransactionScope())
                {
                    var mapperEntity = Mapper.Map<BienServicio>(entity);
                    codigo = periodoCorrelativoRepository.ObtenerCodigoProducto(parameters);
                    mapperEntity.Codigo = codigo;
                    // A TipoAfectacion with no matching tax type leaves TipoImpuestoId null
                    // instead of failing, because of the null-conditional access.
                    mapperEntity.TipoImpuestoId = impuestoRepository.GetTipoImpuesto(entity.TipoAfectacion)?.TipoImpuestoId;
                    bienServicioRepository.InsertarBienServicio(mapperEntity);
                    // Marks the transaction to commit when the using block disposes the scope.
                    // Without this call the code request and the insert are rolled back.
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Builds every entity in memory and writes the whole list with almacenId in a single
        /// repository call. If any lookup or mapping throws partway, that repository insert is
        /// never reached.
        /// </summary>
        public void InsertarBienServicio(List<BienServicioDTO> bienServicioDTOs, int almacenId)
        {
            try
            {
                var listEntity = new List<BienServicio>();
                foreach (var bienservicio in bienServicioDTOs)
                {
                    // A fresh dictionary is created per item because the variable is reassigned
                    // below for the unit-of-measure lookup.
                    var parameters = new Dictionary<string, object>
                    {
                        { "tabla", "0002" }
                    };
                    var mapperEntity = Mapper.Map<BienServicio>(bienservicio);
                    mapperEntity.Codigo = periodoCorrelativoRepository.ObtenerCodigoProducto(parameters);

                    // Reused for the unit lookup: the DTO's UnidadMedida text is matched under the
                    // "abreviatura" key, and an unmatched abbreviation gives a null
                    // UnidadMedidaId.
                    parameters = new Dictionary<string, object>();
                    parameters.Add("abreviatura", bienservicio.UnidadMedida);
                    var unidadMedida = unidadMedidaRepository.FindUnidadMedida(parameters);
                    // Null or empty text fields are stored as empty strings, so a null
                    // CodigoComercial is saved as "". Procedencia is always blanked.
                    mapperEntity.CodigoComercial = string.IsNullOrEmpty(bienservicio.CodigoComercial) ? string.Empty : bienservicio.CodigoComercial;
                    mapperEntity.UnidadMedidaId = unidadMedida?.UnidadMedidaId;
                    mapperEntity.TipoImpuestoId = impuestoRepository.GetTipoImpuesto(bienservicio.TipoAfectacion)?.TipoImpuestoId;
                    // The DTO's Moneda is resolved to MonedaId the same way; no match gives null.
                    mapperEntity.MonedaId = monedaRepository.GetMoneda(bienservicio.Moneda)?.MonedaId;
                    mapperEntity.Procedencia = string.Empty;
                    mapperEntity.Observacion = string.IsNullOrEmpty(bienservicio.Observacion) ? string.Empty : bienservicio.Observacion;
                    listEntity.Add(mapperEntity);
                }
                bienServicioRepository.InsertarBienServicio(listEntity, almacenId);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Maps the repository's warehouse listing to DTOs and returns it as a list.
        /// </summary>
        public IEnumerable<BienServicioDTO> ListarBienAlmacen(Dictionary<string, Object> parameters)
        {
            try
            {
                return Mapper.Map<IEnumerable<BienServicio>, IEnumerable<BienServicioDTO>>(bienServicioRepository.ListarBienAlmacen(parameters)).ToList();
            }
            catch (Exception ex)
            {

                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Awaits the free-text search and maps the resulting entities to a DTO list.
        /// </summary>
        public async Task<IEnumerable<BienServicioDTO>> ListarBienServicio(string query)
        {
            try
            {
                var models = await bienServicioRepository.ListarBienServicio(query);
                return Mapper.Map<IEnumerable<BienServicio>, IEnumerable<BienServicioDTO>>(models).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public IEnumerable<BienServicioDTO> ListarBienServicio(int bienServicioId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Forwards the filter dictionary unchanged and returns the mapped results as a list.
        /// </summary>
        public IEnumerable<BienServicioDTO> ListarBienServicio(Dictionary<string, object> parameters)
        {
            try
            {
                return Mapper.Map<IEnumerable<BienServicio>, IEnumerable<BienServicioDTO>>(bienServicioRepository.ListarBienServicio(parameters)).ToList();
            }
            catch (Exception ex)
            {

                logger.Error(ex);
                throw ex;
            }
        }

        public BienServicioDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Delegates with pageCount 0; the repository's SearchFor decides what 0 means.
        /// </summary>
        public List<BienServicioDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return SearchFor(parametersList, 0, orderBy);
        }

        /// <summary>
        /// Passes the filters, page count and orderBy straight to the repository and maps the list
        /// it returns.
        /// </summary>
        public List<BienServicioDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<List<BienServicio>, List<BienServicioDTO>>(bienServicioRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Recomputes TipoImpuestoId from TipoAfectacion the way the insert does, inside a
        /// TransactionScope. Codigo comes from the DTO as mapped and is not regenerated. Failures
        /// are rethrown without being logged.
        /// </summary>
        public void Update(BienServicioDTO entity)
        {
            try
            {
                using (TransactionScope scope = new TransactionScope())
                {
                    var mapperEntity = Mapper.Map<BienServicio>(entity);
                    mapperEntity.TipoImpuestoId = impuestoRepository.GetTipoImpuesto(entity.TipoAfectacion)?.TipoImpuestoId;
                    bienServicioRepository.Update(mapperEntity);
                    scope.Complete();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
