/*
 * Reads ResenaBienServicio records and returns them as DTOs. One query returns whatever the
 * repository's listarResenaBienServicio gives, and the other filters by a bienServicioId. Both
 * follow the same path: a repository call, then a map to IEnumerable of ResenaBienServicioDTO
 * through the static AutoMapper Mapper. Exceptions are caught and rethrown with their type
 * unchanged.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;

namespace belriVex.Services
{
    public class ResenaBienServicioService : IEntityServiceBase<ResenaBienServicioDTO>, IResenaBienServicioService
    {
        /// <summary>
        /// Assigned once in the constructor and shared by both list methods.
        /// </summary>
        private IResenaBienServicioRepository resenaBienServicioRepositoy;

        public ResenaBienServicioService(IResenaBienServicioRepository resenaBienServicioRepositoy)
        {
            this.resenaBienServicioRepositoy = resenaBienServicioRepositoy;
        }

        public IEnumerable<ResenaBienServicioDTO> ListarResenaBienServicio()
        {
            try
            {
                // The repository's method name starts in lowercase, and this call must match it
                // exactly.
                return Mapper.Map<IEnumerable<ResenaBienServicioDTO>>(resenaBienServicioRepositoy.listarResenaBienServicio());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<ResenaBienServicioDTO> ListarResenaBienServicioByBienServicioId(int bienServicioId)
        {
            try
            {
                // The id is passed straight through without validation, so a zero or unknown id
                // yields whatever the repository returns for it.
                return Mapper.Map<IEnumerable<ResenaBienServicioDTO>>(resenaBienServicioRepositoy.ListarResenaBienServicioByBienServicioId(bienServicioId));
           
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Create(ResenaBienServicioDTO entity) { throw new NotImplementedException(); }
        public void Delete(ResenaBienServicioDTO entity) { throw new NotImplementedException(); }
        public ResenaBienServicioDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<ResenaBienServicioDTO> entity) { throw new NotImplementedException(); }
        public List<ResenaBienServicioDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(ResenaBienServicioDTO entity) { throw new NotImplementedException(); }
    }
}
