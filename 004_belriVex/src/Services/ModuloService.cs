/*
 * Gives callers Modulo records as ModuloDTO objects through an injected module repository,
 * converting each result with AutoMapper's static Mapper. Single lookups come in two forms,
 * GetById and GetModulo, which call different repository methods with an integer key. List reads
 * come in three forms: GetModulos, ListarModulo and the ordered or paged SearchFor. The
 * two-argument SearchFor forwards to the paged one with a page count of 0, so the two share one
 * mapping path.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Transport;

namespace belriVex.Services
{
    public class ModuloService : IEntityServiceBase<ModuloDTO>, IModuloService
    {
        #region Declarations
        private IModuloRepository moduloRepository;
        #endregion

        #region Constructors
        public ModuloService(IModuloRepository moduloRepository)
        {
            this.moduloRepository = moduloRepository;
        }
        #endregion


        public void Create(ModuloDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(ModuloDTO entity)
        {
            throw new NotImplementedException();
        }

        public ModuloDTO GetById(int id)
        {
            try
            {
                Modulo oModulo = moduloRepository.GetById(id);
                return Mapper.Map<ModuloDTO>(oModulo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delegates to the repository's GetModulo rather than its GetById, then maps the returned
        /// entity to a DTO the same way GetById does.
        /// </summary>
        public ModuloDTO GetModulo(int moduloId)
        {
            try
            {
                Modulo oModulo = moduloRepository.GetModulo(moduloId);
                return Mapper.Map<ModuloDTO>(oModulo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<ModuloDTO> GetModulos(Dictionary<string, object> parameters)
        {
            // Declared outside the try so the lambda below can append to it. It starts empty, so
            // when the repository yields no rows the result is an empty list.
            List<ModuloDTO> moduloList=new List<ModuloDTO>();
            try
            {
                // ToList materializes the repository sequence before ForEach runs. Each entity is
                // then mapped one at a time instead of mapping the collection in a single call.
                moduloRepository.GetModulos(parameters).ToList().ForEach(x =>
                {
                    ModuloDTO oModulo = Mapper.Map<ModuloDTO>(x);
                    moduloList.Add(oModulo);
                });
               // Returns a new list copied from moduloList rather than moduloList itself.
               return moduloList.ToList<ModuloDTO>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(ModuloDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<ModuloDTO> entity)
        {
            throw new NotImplementedException();
        }

        public List<ModuloDTO> ListarModulo(Dictionary<string, object> parameters)
        {
            try
            {
                // The repository's result is used as a List<Modulo>, so the whole collection maps
                // to List<ModuloDTO> in one call, and ToList returns a copy of it.
                return Mapper.Map<List<Modulo>, List<ModuloDTO>>(moduloRepository.ListarModulo(parameters)).ToList<ModuloDTO>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ModuloDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<ModuloDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Page count 0 is passed on unchanged, so its meaning depends on the repository's
            // paged SearchFor.
            return this.SearchFor(parametersList, 0, orderBy);
        }

        public List<ModuloDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Repository results for the given filters, page count and order are mapped as one
                // list, and ToList hands back a fresh copy.
                return Mapper.Map<List<Modulo>, List<ModuloDTO>>(moduloRepository.SearchFor(parametersList, pageCount, orderBy)).ToList<ModuloDTO>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update(ModuloDTO entity)
        {
            throw new NotImplementedException();
        }

        
    }
}
