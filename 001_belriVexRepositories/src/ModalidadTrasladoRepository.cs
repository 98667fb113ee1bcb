/*
 * Repository for ModalidadTraslado entities that adds one report query to RepositoryBase.
 */
using System.Collections.Generic;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class ModalidadTrasladoRepository : RepositoryBase<ModalidadTraslado>, IModalidadTrasladoRepository
    {
        public ModalidadTrasladoRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        #region metodos reportes

        /// <summary>
        /// Reads the whole ModalidadTraslado set into a list, with no filter or ordering.
        /// </summary>
        public IEnumerable<ModalidadTraslado> ListarModalidad(Dictionary<string, object> parameters)
        {
            return _applicationDbContext.ModalidadTraslado.ToList();
        }
        #endregion
    }
}
