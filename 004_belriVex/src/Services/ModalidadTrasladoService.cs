/*
 * Lists ModalidadTraslado records as DTOs. ListarModalidad passes its parameter dictionary to the
 * repository and maps the returned domain objects with AutoMapper's static Mapper. The result is
 * materialised as a list. Its service interface comes from the belriVex.Services.Contratos
 * namespace. Exceptions from the repository or the mapper are rethrown to the caller.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class ModalidadTrasladoService : IModalidadTrasladoService, IEntityServiceBase<ModalidadTrasladoDTO>
    {
        /// <summary>
        /// Repository read by ListarModalidad. The constructor sets it once.
        /// </summary>
        private IModalidadTrasladoRepository modalidadTrasladoRepository;

        public ModalidadTrasladoService(IModalidadTrasladoRepository modalidadTrasladoRepository)
        {
            this.modalidadTrasladoRepository = modalidadTrasladoRepository;
        }

        public void Create(ModalidadTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(ModalidadTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }

        public ModalidadTrasladoDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(ModalidadTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<ModalidadTrasladoDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ModalidadTrasladoDTO> ListarModalidad(Dictionary<string, object> parameters)
        {
            try
            {
                // The parameters go to the repository unchanged. Each domain element is mapped to
                // a DTO and collected with ToList before it is returned.
                return Mapper.Map<IEnumerable<ModalidadTraslado>,IEnumerable<ModalidadTrasladoDTO>>(modalidadTrasladoRepository.ListarModalidad(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public ModalidadTrasladoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<ModalidadTrasladoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<ModalidadTrasladoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(ModalidadTrasladoDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
