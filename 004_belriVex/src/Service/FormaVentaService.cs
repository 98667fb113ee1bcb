/*
 * Maps FormaVentaDTO to FormaVenta with AutoMapper's static Mapper for inserts and updates through
 * an injected repository. Repository results are mapped back to DTOs for lookup by codigo, listing
 * by a parameter map, and paged search. Each method that does work makes one repository call
 * inside a try block that rethrows the caught exception.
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
    public class FormaVentaService : IFormaVentaService
    {
        /// <summary>
        /// Set only by the constructor; every method that does work reads or writes through it.
        /// </summary>
        private IFormaVentaRepository formaVentaRepository;

        public FormaVentaService(IFormaVentaRepository formaVentaRepository)
        {
            this.formaVentaRepository = formaVentaRepository;
        }


        public void Create(FormaVentaDTO entity)
        {
            try
            {
                var formaVenta = Mapper.Map<FormaVenta>(entity);
                formaVentaRepository.Insert(formaVenta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(FormaVentaDTO entity)
        {
            throw new NotImplementedException();
        }

        public FormaVentaDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public FormaVentaDTO GetFormaVenta(string codigo)
        {
            try
            {
                // Whatever the repository returns for codigo is mapped directly, with no null
                // check here.
                return Mapper.Map<FormaVentaDTO>(formaVentaRepository.GetFormaVenta(codigo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(FormaVentaDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<FormaVentaDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<FormaVentaDTO> ListarFormaVenta(Dictionary<string, object> map)
        {
            try
            {
                // ToList returns a List, matching the other list-returning methods in these
                // services.
                return Mapper.Map<IEnumerable<FormaVenta>, IEnumerable<FormaVentaDTO>>(formaVentaRepository.ListarFormaVenta(map)).ToList();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public FormaVentaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<FormaVentaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Forwards pageCount 0 unchanged; the repository decides what it means.
            return this.SearchFor(parametersList,0,orderBy);
        }

        public List<FormaVentaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<List<FormaVenta>, List<FormaVentaDTO>>(formaVentaRepository.SearchFor(parametersList, pageCount,orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(FormaVentaDTO entity)
        {
            try
            {
                // Maps first, then saves. A mapping exception stops the method before the
                // repository's Update runs.
                var formaVenta = Mapper.Map<FormaVenta>(entity);
                formaVentaRepository.Update(formaVenta);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
