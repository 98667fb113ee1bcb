/*
 * Converts bank transfer objects to and from domain entities through the static AutoMapper Mapper
 * and passes them to an injected repository for insert, update, lookup by id and filtered listing.
 * Each implemented operation maps in one direction and makes one repository call. The static
 * Mapper must already hold maps between Banco and BancoDTO both ways before any method runs.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class BancoService : IEntityServiceBase<BancoDTO>, IBancoService
    {
        private IBancoRepository bancoRepository;
        /// <summary>
        /// The repository is supplied by the caller and kept for all operations; no null check is
        /// made here.
        /// </summary>
        public BancoService(IBancoRepository bancoRepository)
        {
            this.bancoRepository = bancoRepository;
        }

        public void Create(BancoDTO entity)
        {
            try
            {
                // The DTO becomes a Banco entity, so the repository receives only domain objects.
                var banco = Mapper.Map<Banco>(entity);
                bancoRepository.Insert(banco);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public BancoDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<BancoDTO>(bancoRepository.GetById(id));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public IEnumerable<BancoDTO> ListarBanco(Dictionary<string, object> parameters)
        {
            try
            {
                // The parameters go unchanged to the repository's filter, and ToList makes the
                // mapping run here rather than when the caller enumerates.
                return Mapper.Map<IEnumerable<BancoDTO>>(bancoRepository.ListarBanco(parameters)).ToList();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update(BancoDTO entity)
        {
            try
            {
                // Update maps the same way as Create, and matching the entity to an existing
                // record is left to the repository.
                var banco = Mapper.Map<Banco>(entity);
                bancoRepository.Update(banco);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public void Delete(BancoDTO entity) { throw new NotImplementedException(); }
        public void Insert(List<BancoDTO> entity) { throw new NotImplementedException(); }
        public List<BancoDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
    }
}
