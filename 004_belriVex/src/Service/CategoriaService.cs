/*
 * Service over ICategoriaRepository that converts between CategoriaDTO and the Categoria entity
 * with AutoMapper's static Mapper and forwards each call to the repository. Its only state is the
 * injected repository. No transaction is opened, and exceptions are rethrown without logging.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class CategoriaService : IEntityServiceBase<CategoriaDTO>, ICategoriaService
    {
        private readonly ICategoriaRepository _categoriaRepository;

        public CategoriaService(ICategoriaRepository categoriaRepository)
        {
            _categoriaRepository = categoriaRepository;
        }

        public void Delete(CategoriaDTO entity)
        {

            try
            {
                // Loads the stored entity by the DTO's CategoriaId and passes that instance to
                // Delete, so only the id of the incoming DTO is used.
                var model = _categoriaRepository.GetById(entity.CategoriaId);
                _categoriaRepository.Delete(model);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public CategoriaDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<CategoriaDTO>(_categoriaRepository.GetById(id));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Create(CategoriaDTO entity)
        {
            try
            {
                // Unlike Delete, nothing is read first; the mapped DTO is inserted as it stands.
                var mapperEntity = Mapper.Map<Categoria>(entity);
                _categoriaRepository.Insert(mapperEntity);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public CategoriaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CategoriaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Delegates with pageCount 0; its meaning is left to the repository.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<CategoriaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                // Filters, page count and orderBy go to the repository unchanged, and the mapped
                // result is copied into a new list.
                return Mapper.Map<List<Categoria>, List<CategoriaDTO>>(_categoriaRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(CategoriaDTO entity)
        {
            try
            {
                // The full mapped entity is sent to Update without reloading the stored record.
                var mapperEntity = Mapper.Map<Categoria>(entity);
                _categoriaRepository.Update(mapperEntity);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(CategoriaDTO entity)
        {
            throw new NotImplementedException();
        }

        public void InsertarProductoCategoria(CategoriaDTO categoriaDTO)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<CategoriaDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CategoriaDTO> ListarCategoria(Dictionary<string, Object> parameters)
        {
            try
            {
                // Filters pass through untouched, and the mapped sequence is materialized with
                // ToList before it is returned.
                return Mapper.Map<IEnumerable<Categoria>, IEnumerable<CategoriaDTO>>(_categoriaRepository.ListarCategoria(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
