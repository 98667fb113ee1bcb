/*
 * Stores and lists SucursalPersonal records by converting SucursalPersonalDTO objects to the
 * SucursalPersonal domain type with AutoMapper's static Mapper and passing them to the injected
 * ISucursalUsuarioRepository. Insert is the write path and wraps the repository call in a
 * TransactionScope. ListarSucursalPersonal reads the repository's results and maps them back to
 * DTOs.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace belriVex.Service
{
    public class SucursalUsuarioService : IEntityServiceBase<SucursalPersonalDTO>, ISucursalUsuarioService
    {
        /// <summary>
        /// Set in the constructor; it is the only state the service keeps.
        /// </summary>
        private ISucursalUsuarioRepository sucursalUsuarioRepository;


        public SucursalUsuarioService(ISucursalUsuarioRepository sucursalUsuarioRepository)
        {
            this.sucursalUsuarioRepository = sucursalUsuarioRepository;
        }

        public void Create(SucursalPersonalDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(SucursalPersonalDTO entity)
        {
            throw new NotImplementedException();
        }

        public SucursalPersonalDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(SucursalPersonalDTO entity)
        {
            try
            {
                // Mapping runs before the scope opens, so a mapping failure never starts a
                // transaction.
                var sucursalUsuario = Mapper.Map<SucursalPersonal>(entity);
                // Any repository work that enlists in this ambient transaction commits or rolls
                // back as one unit.
                using (TransactionScope transaccion = new TransactionScope())
                {
                    sucursalUsuarioRepository.Insert(sucursalUsuario);
                    // Complete must come last: if Insert throws, Complete is skipped, and
                    // disposing the scope rolls the transaction back instead of committing it.
                    transaccion.Complete();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(List<SucursalPersonalDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SucursalPersonalDTO> ListarSucursalPersonal(Dictionary<string, object> parameters)
        {
            try
            {
                // ToList gives the caller a concrete list built from the mapped sequence.
                return Mapper.Map<IEnumerable<SucursalPersonal>, IEnumerable<SucursalPersonalDTO>>(sucursalUsuarioRepository.ListarSucursalPersonal(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public SucursalPersonalDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<SucursalPersonalDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<SucursalPersonalDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(SucursalPersonalDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
