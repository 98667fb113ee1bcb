/*
 * Gives read access to MarcaVehiculo records as DTOs. The paged SearchFor passes the filters, page
 * count and order to the repository and maps the returned domain list with AutoMapper's static
 * Mapper. The two-argument overload forwards to it with a page count of 0. Exceptions from the
 * repository or the mapper are rethrown to the caller.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class MarcaVehiculoService : IEntityServiceBase<MarcaVehiculoDTO>, IMarcaVehiculoService
    {
        /// <summary>
        /// Repository used by the paged SearchFor. The constructor sets it once.
        /// </summary>
        private IMarcaVehiculoRepository marcaVehiculoRepository;

        public MarcaVehiculoService(IMarcaVehiculoRepository marcaVehiculoRepository)
        {
            this.marcaVehiculoRepository = marcaVehiculoRepository;
        }

        public void Create(MarcaVehiculoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(MarcaVehiculoDTO entity)
        {
            throw new NotImplementedException();
        }

        public MarcaVehiculoDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(MarcaVehiculoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<MarcaVehiculoDTO> entity)
        {
            throw new NotImplementedException();
        }

        public MarcaVehiculoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<MarcaVehiculoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Forwards with a page count of 0. The repository decides what that value means.
            return SearchFor(parametersList, 0 ,orderBy);
        }

        public List<MarcaVehiculoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // The repository's list is mapped to DTOs and then copied into a new list.
                return Mapper.Map<List<MarcaVehiculo>,List<MarcaVehiculoDTO>>(marcaVehiculoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(MarcaVehiculoDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
