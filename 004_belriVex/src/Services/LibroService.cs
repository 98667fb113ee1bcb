/*
 * Lists books by forwarding a filter dictionary to an ILibroRepository supplied through the
 * constructor and mapping the returned Libro entities to LibroDTO objects with the static
 * AutoMapper.Mapper.
 */
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class LibroService : IServiceBase<LibroDTO>, ILibroService
    {
        private ILibroRepository libroRepository;

        public LibroService(ILibroRepository libroRepository)
        {
            this.libroRepository = libroRepository;
        }

        public LibroDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(LibroDTO entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<LibroDTO> ListarLibro(Dictionary<string, object> parameters)
        {
            try
            {
                // The explicit IEnumerable<Libro> to IEnumerable<LibroDTO> type pair tells
                // AutoMapper the source and destination element types, and ToList returns a
                // concrete list to the caller.
                return AutoMapper.Mapper.Map<IEnumerable<Libro>,
                    IEnumerable<LibroDTO>>(libroRepository.ListarLibro(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public LibroDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<LibroDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(LibroDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
