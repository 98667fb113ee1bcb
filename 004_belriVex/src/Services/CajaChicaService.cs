/*
 * Service layer over the petty-cash box repository. Each method maps between CajaChicaDTO and the
 * CajaChica entity with AutoMapper and calls one repository operation; on failure it logs the
 * exception through the class logger and rethrows. CrearCajaChica also writes the box's exchange
 * rate into system parameter "0002" before creating the box. The two-argument SearchFor delegates
 * to the paged overload.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class CajaChicaService : IEntityServiceBase<CajaChicaDTO>, ICajaChicaService
    {
        private readonly ICajaChicaRepository cajaChicaRepository;
        private readonly IParametroSistemaRepository parametroSistemaRepository;
        /// <summary>
        /// Static and shared by every instance; each catch block in this class logs here before
        /// rethrowing.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public CajaChicaService(ICajaChicaRepository cajaChicaRepository,
            IParametroSistemaRepository parametroSistemaRepository)
        {
            this.cajaChicaRepository = cajaChicaRepository;
            this.parametroSistemaRepository = parametroSistemaRepository;
        }

        public void Create(CajaChicaDTO entity)
        {
            try
            {
                var objDB = Mapper.Map<CajaChica>(entity);
                cajaChicaRepository.Insert(objDB);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public void Update(CajaChicaDTO entity)
        {
            try
            {
                var objDB = Mapper.Map<CajaChica>(entity);  
                cajaChicaRepository.Update(objDB);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Passes 0 as pageCount to the overload below; how that value is treated is decided by the
        /// repository's SearchFor.
        /// </summary>
        public List<CajaChicaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<CajaChicaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // AutoMapper already produces a List<CajaChicaDTO>; the trailing ToList returns a
                // new copy of it.
                return Mapper.Map<List<CajaChicaDTO>>(cajaChicaRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception x)
            {
                logger.Error(x);
                throw x;
            }
        }


        public IEnumerable<CajaChicaDTO> ListarCajaChica(Dictionary<string, object> parameters)
        {
            try
            {
                var ListDTOs =Mapper.Map<IEnumerable<CajaChicaDTO>>(cajaChicaRepository.ListarCajaChica(parameters));
                return ListDTOs.ToList();
            }
            catch (Exception x)
            {
                logger.Error(x);
                throw x;
            }
        }

        public async Task<CajaChicaDTO> CrearCajaChica(CajaChicaDTO entity)
        {
            try
            {
                // Parameter "0002" is fetched with a {"codigo": "0002"} filter, and its
                // ValorNumerico is overwritten with the box's TipoCambio and saved first. The box
                // insert runs afterwards as a separate repository call, so if it throws, the
                // parameter Update has already been issued.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("codigo", "0002");
                var parametro = parametroSistemaRepository.GetParametroSistema(dict);
                parametro.ValorNumerico = entity.TipoCambio;
                parametroSistemaRepository.Update(parametro);
                var objDB=Mapper.Map<CajaChica>(entity);
                await cajaChicaRepository.CrearCajaChica(objDB);
                // Returns the DTO as received; nothing from objDB is mapped back into it.
                return entity; 
            }
            catch (Exception x)
            {
                logger.Error(x);
                throw x;
            }
        }

        public IEnumerable<CajaChicaDTO> ListarCajaSession(int personaId)
        {
            try
            {
                // Lists the boxes the repository associates with the given personaId, mapped to
                // DTOs.
                var ListDTOs = Mapper.Map<IEnumerable<CajaChicaDTO>>(cajaChicaRepository.ListarCajaSession(personaId));
                return ListDTOs.ToList();
            }
            catch (Exception x)
            {
                logger.Error(x);
                throw x;
            }
        }

        public CajaChicaDTO CerrarCajaChica(CajaChicaDTO cajaChicaDTO)
        {
            try
            {
                // Closing is left entirely to the repository; the input DTO is returned unchanged.
                var cajaDB = Mapper.Map<CajaChica>(cajaChicaDTO);
                cajaChicaRepository.CerrarCajaChica(cajaDB);
                return cajaChicaDTO;
            }
            catch (Exception x)
            {
                logger.Error(x);
                throw x;
            }
        }

        public void Delete(CajaChicaDTO entity) { throw new NotImplementedException(); }
        public CajaChicaDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<CajaChicaDTO> entity) { throw new NotImplementedException(); }
    }
}
