/*
 * Exposes Atributo records as AtributoDTO objects. ListarAtributo takes no filter: it fetches the
 * repository's whole result and maps it with the static AutoMapper Mapper, which must already hold
 * a map between the two types. The ExcludeFromCodeCoverage attribute keeps the class out of
 * coverage measurement.
 */
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using AutoMapper;
using belriVex.Domain;
using System.Linq;

namespace belriVex.Services
{
    [ExcludeFromCodeCoverage]
    public class AtributoService : IEntityServiceBase<AtributoDTO>, IAtributoService
    {
        /// <summary>
        /// Assigned once in the constructor; ListarAtributo is the only member that reads it.
        /// </summary>
        private IAtributoRepository atributoRepository;

        public AtributoService(IAtributoRepository atributoRepository)
        {
            // The given repository is stored as is; a null argument is accepted here and only
            // fails, with NullReferenceException, when ListarAtributo calls it.
            this.atributoRepository = atributoRepository;
        }
        public void Create(AtributoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(AtributoDTO entity)
        {
            throw new NotImplementedException();
        }

        public AtributoDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(AtributoDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<AtributoDTO> entity)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<AtributoDTO> ListarAtributo()
        {

            try
            {
                IEnumerable<Atributo> atributoList = this.atributoRepository.ListarAtributo();
                // ToList maps every element inside the try, so the result holds one DTO per
                // repository row and a mapping exception is raised here rather than when the
                // caller enumerates.
                return Mapper.Map<IEnumerable<Atributo>, IEnumerable<AtributoDTO>>(atributoList).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<NivelCalificaDTO> ListarNivelCalifica()
        {
            throw new NotImplementedException();
        }

        public AtributoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<AtributoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<AtributoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(AtributoDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
