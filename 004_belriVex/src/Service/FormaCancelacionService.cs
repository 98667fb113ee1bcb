/*
 * Maps FormaCancelacionDTO to FormaCancelacion with AutoMapper's static Mapper for inserts and
 * updates through an injected repository. Repository results are mapped back to DTOs for listing
 * and paged search. Each method that does work wraps one repository call and rethrows the caught
 * exception object.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class FormaCancelacionService : IFormaCancelacionService
    {
        /// <summary>
        /// Set only by the constructor, and shared by Create, Update, ListarFormaCancela and
        /// SearchFor.
        /// </summary>
        private IFormaCancelacionRepository formaCancelacionRepository;

        public FormaCancelacionService(IFormaCancelacionRepository formaCancelacionRepository)
        {
            this.formaCancelacionRepository = formaCancelacionRepository;
        }


        public void Create(FormaCancelacionDTO entity)
        {
            try
            {
                // Create calls the repository's Insert. Update below follows the same
                // map-then-save order, so a mapping failure stops either method before the
                // repository is touched.
                var formaCancelacion = Mapper.Map<FormaCancelacion>(entity);
                formaCancelacionRepository.Insert(formaCancelacion);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(FormaCancelacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public FormaCancelacionDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(FormaCancelacionDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<FormaCancelacionDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<FormaCancelacionDTO> ListarFormaCancela(Dictionary<string, object> parameters)
        {
            try
            {
                // Unlike the SearchFor overload, this returns the mapped IEnumerable without
                // ToList, so callers get the mapper's own result type.
                return Mapper.Map<IEnumerable<FormaCancelacion>, IEnumerable<FormaCancelacionDTO>>(formaCancelacionRepository.ListarFormaCancela(parameters));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public FormaCancelacionDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<FormaCancelacionDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Forwards pageCount 0; its meaning is left to the repository.
            return this.SearchFor(parametersList,0, orderBy);
        }

        public List<FormaCancelacionDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<List<FormaCancelacion>, List<FormaCancelacionDTO>>(formaCancelacionRepository.SearchFor(parametersList, pageCount,orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(FormaCancelacionDTO entity)
        {
            try
            {
                var formaCancelacion = Mapper.Map<FormaCancelacion>(entity);
                formaCancelacionRepository.Update(formaCancelacion);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
