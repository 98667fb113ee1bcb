/*
 * Exposes warehouse queries to the upper layers. Each ListarAlmacen overload calls the matching
 * repository method and maps the Almacen entities to AlmacenDTO lists, and deletion goes through
 * the base Write transaction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class AlmacenService : EntityService<AlmacenDTO, Almacen>, IAlmacenService
    {
        private readonly IAlmacenRepository almacenRepository;

        public AlmacenService(IAlmacenRepository almacenRepository) : base(almacenRepository)
        {
            this.almacenRepository = almacenRepository;
        }

        public IEnumerable<AlmacenDTO> ListarAlmacen(int almacenId)
        {
            return Mapper.Map<IEnumerable<Almacen>, List<AlmacenDTO>>(almacenRepository.ListarAlmacen(almacenId));
        }

        public IEnumerable<AlmacenDTO> ListarAlmacen()
        {
            return Mapper.Map<IEnumerable<Almacen>, List<AlmacenDTO>>(almacenRepository.ListarAlmacen());
        }

        public async Task<IEnumerable<AlmacenDTO>> ListarAlmacen(string query)
        {
            // The repository call is awaited first, so mapping happens only after the entities
            // arrive.
            return Mapper.Map<IEnumerable<Almacen>, List<AlmacenDTO>>(await almacenRepository.ListarAlmacen(query));
        }

        public IEnumerable<AlmacenDTO> ListarAlmacen(Dictionary<string, object> parameters)
        {
            return Mapper.Map<IEnumerable<Almacen>, List<AlmacenDTO>>(almacenRepository.ListarAlmacen(parameters));
        }

        public void EliminarAlmacen(int almacenId)
        {
            // GetById and EliminarAlmacen both run inside Write's TransactionScope. The lookup and
            // the delete therefore share one transaction, and an exception in either is logged and
            // rethrown.
            Write(() => almacenRepository.EliminarAlmacen(almacenRepository.GetById(almacenId)));
        }
    }
}
