/*
 * Maps area DTOs to domain Area entities with AutoMapper's static Mapper and hands them to the
 * injected area repository. Create and Update each map first, then run the repository write inside
 * a TransactionScope that is completed only after the write returns, so a throwing write leaves
 * the scope uncompleted and its work rolls back when the scope is disposed. Searches go the other
 * way, mapping the repository's Area list back to DTOs, and the ordered-only overload reaches the
 * repository through the paged one.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;

#endregion

namespace belriVex.Service
{
    public class AreaService : IEntityServiceBase<AreaDTO>, IAreaService
    {
        private IAreaRepository areaRepository;

        public AreaService(IAreaRepository areaRepository)
        {
            this.areaRepository = areaRepository;
        }

        #region IEntityServiceBase Members

        public void Create(AreaDTO entity)
        {
            try
            {
                var tEntity = Mapper.Map<Area>(entity);
                // Mapping runs before the scope opens, so a mapping failure throws before any
                // transaction exists.
                using (var scope = new TransactionScope())
                {
                    areaRepository.Insert(tEntity);

                    // Without Complete, disposing the scope at the end of the using block rolls
                    // back the insert.
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(AreaDTO entity)
        {
            throw new NotImplementedException();
        }

        public AreaDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(AreaDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<AreaDTO> entity)
        {
            throw new NotImplementedException();
        }

        public AreaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<AreaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Reuses the paged overload with a pageCount of 0, so both overloads share one
            // repository query path.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<AreaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // The repository result is mapped as a whole list, so the DTO list keeps the
                // repository's order, which comes from orderBy.
                var list = Mapper.Map<List<Area>, List<AreaDTO>>(areaRepository.SearchFor(parametersList, pageCount, orderBy));

                // ToList returns a new List holding the same mapped DTOs.
                return list.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(AreaDTO entity)
        {
            try
            {
                Area mapped = Mapper.Map<Area>(entity);

                // As in Create, the entity is mapped before the transaction so only the repository
                // update is inside it.
                using (var scope = new TransactionScope())
                {
                    areaRepository.Update(mapped);
                    // Reached only when Update returns normally; an exception skips Complete and
                    // the update rolls back on dispose.
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
