/*
 * Stores and reads customer addresses by mapping between DireccionClienteDTO and the
 * DireccionCliente domain type with AutoMapper's static Mapper and forwarding to the address
 * repository. Create and Update map the DTO and write it through the repository's Insert and
 * Update. GetById, ListarDireccion and the paged SearchFor read from the repository and map the
 * results back. The Insert overloads, Delete and the single-result SearchFor throw
 * NotSupportedException, so new addresses go through Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Services.Contratos;
using belriVex.Transport;
namespace belriVex.Service
{
    public class DireccionService: belriVex.Services.IDireccionService
    {
        private IDireccionRepository direccionRepository;
        public DireccionService(IDireccionRepository direccionRepository)
        {
            this.direccionRepository = direccionRepository;
        }

        /// <summary>
        /// Create, not Insert, is the working write path; it maps the DTO and hands it to the
        /// repository's Insert.
        /// </summary>
        public void Create(DireccionClienteDTO entity)
        {
            try
            {
                var model= AutoMapper.Mapper.Map<DireccionCliente>(entity);
                direccionRepository.Insert(model);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Delete(DireccionClienteDTO entity) { throw new NotSupportedException(); }


        public DireccionClienteDTO GetById(int id)
        {
            try
            {
                var model = direccionRepository.GetById(id);
                return AutoMapper.Mapper.Map<DireccionClienteDTO>(model);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Insert(DireccionClienteDTO entity) { throw new NotSupportedException(); }

        public void Insert(List<DireccionClienteDTO> entity) { throw new NotSupportedException(); }

        public IEnumerable<DireccionClienteDTO> ListarDireccion(Dictionary<string, object> parameters)
        {
            try
            {
                // ToList materialises the mapped sequence before returning, so enumeration of the
                // repository result happens inside the try.
                return AutoMapper.Mapper.Map<IEnumerable<DireccionCliente>, IEnumerable<DireccionClienteDTO>>(direccionRepository.ListarDireccion(parameters)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public DireccionClienteDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotSupportedException();
        }

        public List<DireccionClienteDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes pageCount 0 through to the paged overload; the repository decides what 0
            // means.
            return this.SearchFor(parametersList, 0, orderBy);
        }

        public List<DireccionClienteDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {

            try
            {
                return AutoMapper.Mapper.Map<List<DireccionCliente>, List<DireccionClienteDTO>>(direccionRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Update(DireccionClienteDTO entity)
        {
            try
            {
                // Map builds a new domain object from the DTO, so the repository receives only the
                // values the caller put in the DTO.
                var model = AutoMapper.Mapper.Map<DireccionCliente>(entity);
                direccionRepository.Update(model);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
    }
}
