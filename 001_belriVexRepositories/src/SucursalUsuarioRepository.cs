/*
 * Reads Sucursal–Personal assignment rows from the context's SucursalPersonal set with both
 * related entities loaded. The caller can narrow the rows to one personalId.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;

namespace belriVex.Repositories
{
    public class SucursalUsuarioRepository : RepositoryBase<SucursalPersonal>, ISucursalUsuarioRepository
    {
        public SucursalUsuarioRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }


        /// <summary>
        /// Without a personalId key no condition is added to the PredicateBuilder.True starting
        /// point. Convert.ToInt32 accepts an int or a numeric string such as "7", and throws
        /// FormatException on text such as "abc".
        /// </summary>
        public IEnumerable<SucursalPersonal> ListarSucursalPersonal(Dictionary<string, object> parameters)
        {

            var query = PredicateBuilder.True<SucursalPersonal>();

            if (parameters.ContainsKey("personalId"))
            {
                var personalId = System.Convert.ToInt32(parameters["personalId"]);
                query = query.And(x => x.PersonalId == personalId);
            }
            // The two Include calls load Personal and Sucursal in the same query, so callers can
            // read them once ToList has run.
            return _applicationDbContext.SucursalPersonal
                .Include(x => x.Personal)
                .Include(x => x.Sucursal)
                .Where(query).ToList();
        }
    }
}
