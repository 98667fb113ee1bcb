/*
 * Lists and updates Grupo rows through the ApplicationDbContext passed to the constructor and held
 * by RepositoryBase. The context is not disposed here, so its lifetime belongs to the caller.
 * Update wraps its change in a database transaction.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;

namespace belriVex.Repositories
{
    public class GrupoRepository : RepositoryBase<Grupo>, IGrupoRepository
    {


        public GrupoRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }


      

        public IEnumerable<Grupo> ListarGrupo(Dictionary<string, object> parameters)
        {
            return _applicationDbContext.Grupo.ToList();
        }

        public override void Update(Grupo entity)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.Grupo.Where(x => x.GrupoId == entity.GrupoId)
                         .ToList()
                         .ForEach(d =>
                         {
                             d.GrupoId = entity.GrupoId;
                             d.Nombre = entity.Nombre;
                             // A null or empty incoming Imagen keeps the stored image, so a group
                             // can be renamed without resending its image.
                             d.Imagen = string.IsNullOrEmpty(entity.Imagen) ? d.Imagen : entity.Imagen;
                         });

                    // If no row has the given GrupoId nothing changes and the commit saves
                    // nothing; any failure rolls the transaction back and rethrows.
                    _applicationDbContext.SaveChanges();
                    context.Commit();

                }
                catch (System.Exception ex)
                {
                    context.Rollback();
                    throw ex;
                }
            }
        }
    }
}
