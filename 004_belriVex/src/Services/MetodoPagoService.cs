/*
 * Handles payment methods by mapping between MetodoPagoDTO and the MetodoPago entity, around an
 * IMetodoPagoRepository given in the constructor. Creation and update build a fresh entity from
 * the DTO and hand it to the repository. Reads map entities back with the static
 * AutoMapper.Mapper. The class fulfils IEntityServiceBase<MetodoPagoDTO>, where creation is called
 * Create and is stored through the repository's Insert. Exceptions are passed on to the caller.
 */
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class MetodoPagoService : IEntityServiceBase<MetodoPagoDTO>, IMetodoPagoService
    {
        private IMetodoPagoRepository metodoPagoRepository;

        public MetodoPagoService(IMetodoPagoRepository metodoPagoRepository)
        {
            this.metodoPagoRepository = metodoPagoRepository;
        }

        public void Create(MetodoPagoDTO entity)
        {
            try
            {
                // In this class, Create is the path that reaches the repository's Insert; the
                // mapped entity is a new object, so values the repository assigns to it do not
                // reach the caller's DTO.
                var metodoEnti = AutoMapper.Mapper.Map<MetodoPago>(entity);
                metodoPagoRepository.Insert(metodoEnti);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(MetodoPagoDTO entity)
        {
            throw new NotImplementedException();
        }

        public MetodoPagoDTO GetById(int id)
        {
            try
            {
                // A single entity is looked up by id and mapped; the mapper receives whatever the
                // repository returns for that id.
                return AutoMapper.Mapper.Map<MetodoPagoDTO>(metodoPagoRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(MetodoPagoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<MetodoPagoDTO> entity)
        {
            throw new NotImplementedException();
        }

        public MetodoPagoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<MetodoPagoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<MetodoPagoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(MetodoPagoDTO entity)
        {
            try
            {
                // The entity is rebuilt from the DTO rather than loaded, so the DTO must carry
                // every field the stored record should keep.
                var metodoEnti = AutoMapper.Mapper.Map<MetodoPago>(entity);
                metodoPagoRepository.Update(metodoEnti);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public IEnumerable<MetodoPagoDTO> ListarMetodoPago()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<MetodoPagoDTO> MetodoPagoByClienteId(int clienteId)
        {
            try
            {
                // ToList runs the repository query for this client before mapping, so the mapper
                // works on an in-memory list of that client's payment methods.
                return AutoMapper.Mapper.Map<IEnumerable<MetodoPago>,
                   IEnumerable<MetodoPagoDTO>>(metodoPagoRepository.MetodoPagoByClienteId(clienteId).ToList());

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
