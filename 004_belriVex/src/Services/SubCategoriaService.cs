/*
 * Gives SubCategoria records insert, read, update, delete and list operations on one repository,
 * converting with the static AutoMapper mapper in both directions. Insert and Update map the whole
 * DTO into a new entity and pass it to the repository. Delete instead reads the stored entity by
 * SubCategoriaId and deletes that instance. Of the DTO passed to Delete, only its id matters.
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
using belriVex.Infra.Factory.Core;
using belriVex.Services;

namespace belriVex.Services
{
    public class SubCategoriaService : IServiceBase<SubCategoriaDTO>,ISubCategoriaService
    {
        /// <summary>
        /// Set once in the constructor and shared by every operation; no null check is made.
        /// </summary>
        private ISubCategoriaRepository _subCategoriaRepository;

        public SubCategoriaService(ISubCategoriaRepository subCategoriaRepository)
        {
            _subCategoriaRepository = subCategoriaRepository;
        }

        public void Delete(SubCategoriaDTO entity)
        {
            try
            {
                // The entity is loaded by id, so the repository deletes the stored instance rather
                // than a copy built from the DTO; every other DTO field is ignored.
                SubCategoria subCategoria = _subCategoriaRepository.GetById(entity.SubCategoriaId);
                _subCategoriaRepository.Delete(subCategoria);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SubCategoriaDTO GetById(int id)
        {
            try
            {
                // The id goes to the repository unchanged, and the result is mapped to a new
                // SubCategoriaDTO.
                return Mapper.Map<SubCategoriaDTO>(_subCategoriaRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(SubCategoriaDTO entity)
        {
            try
            {
                SubCategoria subCategoria = Mapper.Map<SubCategoria>(entity);
                // The mapped entity is a separate object, so nothing the repository sets on it
                // during insert is copied back to the caller's DTO.
                _subCategoriaRepository.Insert(subCategoria);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<SubCategoriaDTO> ListarSubCategoria(Dictionary<string, object> parameters)
        {
            try
            {
                // ToList returns a materialized List built from the repository's result for the
                // given parameters.
                return Mapper.Map<IEnumerable<SubCategoria>, IEnumerable<SubCategoriaDTO>>(_subCategoriaRepository.ListarSubCategoria(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SubCategoriaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<SubCategoriaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(SubCategoriaDTO entity)
        {
            try
            {
                SubCategoria subCategoria = Mapper.Map<SubCategoria>(entity);
                // Unlike Delete, no stored entity is read first: the repository receives the copy
                // mapped from the DTO.
                _subCategoriaRepository.Update(subCategoria);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
