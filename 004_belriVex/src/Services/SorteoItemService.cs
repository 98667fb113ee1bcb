/*
 * Lists SorteoItem records for a caller-supplied parameter dictionary. ListarSorteoItem hands the
 * dictionary unchanged to the injected repository and converts the returned SorteoItem entities
 * into SorteoItemDTO objects with the static AutoMapper mapper. The repository, set once in the
 * constructor, is the only state. The service adds no filtering, validation or ordering, so the
 * repository gives the dictionary keys their meaning.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Infra.Factory;
using belriVex.Services;

namespace belriVex.Services
{
    public class SorteoItemService : IEntityServiceBase<SorteoItemDTO>, ISorteoItemService
    {
        /// <summary>
        /// Assigned only in the constructor; a null argument is not checked and would fail at the
        /// first listing call.
        /// </summary>
        private ISorteoItemRepository sorteoItemRepository;

        public SorteoItemService(ISorteoItemRepository sorteoItemRepository)
        {
            this.sorteoItemRepository = sorteoItemRepository;
        }

        public void Create(SorteoItemDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(SorteoItemDTO entity)
        {
            throw new NotImplementedException();
        }

        public SorteoItemDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(SorteoItemDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<SorteoItemDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SorteoItemDTO> ListarSorteoItem(Dictionary<string, object> parameters)
        {
            try
            {
                // Needs a SorteoItem-to-SorteoItemDTO map in the static AutoMapper configuration,
                // otherwise the call fails at runtime. ToList returns a materialized List rather
                // than a lazy sequence.
                return Mapper.Map<IEnumerable<SorteoItem>, IEnumerable<SorteoItemDTO>>(sorteoItemRepository.ListarSorteoItem(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SorteoItemDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<SorteoItemDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<SorteoItemDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(SorteoItemDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
