/*
 * Reads single lookup values from the database: a system parameter by code, a document type code,
 * a joined location code, and today's petty-cash rows for one person. Each method opens and
 * disposes its own ApplicationDbContext. Results are therefore materialized before returning, and
 * no context state is shared between calls.
 */
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using belriVex.Domain;
using System.Linq;
using belriVex.Infra.Factory;
using System.Linq.Expressions;
using System.Data.Entity;

namespace belriVex.Repositories
{
    public class GeneralRepository : IGeneralRepository
    {
        public ParametroSistema GetParametroSistema(Dictionary<string,object> parameters)
        {
            // Starts from an always-true predicate, so with no "codigo" key the query returns the
            // first ParametroSistema row of any code.
            var filter = PredicateBuilder.True<ParametroSistema>();

            using (var dbContext = new ApplicationDbContext())
            {
                if (parameters.ContainsKey("codigo"))
                {
                    var codigo = parameters["codigo"].ToString();
                    // Both sides are trimmed, so a stored " A1 " matches a requested "A1".
                    filter = filter.And(x => x.Codigo.Trim() == codigo.Trim());
                }
                return dbContext.ParametroSistema.Where(filter).FirstOrDefault();
            }
        }


          public string GetTipoDocumento(int tipoDocumentoId)
        {
            try
            {
                using (var context = new ApplicationDbContext())
                {
                   return context.DocumentoIdentidad.Where(x => x.DocumentoIdentidadId == tipoDocumentoId).FirstOrDefault().Codigo.Trim();
                }

            }
            catch (Exception e)
            {
                throw (e);
            }

        }

        public string GetUbigeo(int distritoId)
        {
            try
            {
                using (var context = new ApplicationDbContext())
                {
                    var destrito = context.Distrito.Include(x => x.Provincia.Departamento.Pais).Where(x => x.DistritoId == distritoId).FirstOrDefault();
                    // Joins the department, province and district codes, each trimmed: "15", "01"
                    // and "03" give "150103".
                    return destrito.Provincia.Departamento.Codigo.Trim() + destrito.Provincia.Codigo.Trim() + destrito.Codigo.Trim();
                }

            }
            catch (Exception e)
            {
                throw (e);
            }

        }


        public IEnumerable<CajaChica> ListarCajaSession(int personaId)
        {
            // Captured once; TruncateTime drops the time on both sides in the database, so every
            // row started on today's date matches whatever its hour.
            var fecha_inicio = DateTime.Now;

            using (var dbContext = new ApplicationDbContext())

                return dbContext.CajaChica.Where(x =>
                  DbFunctions.TruncateTime(x.FechaInicio) == DbFunctions.TruncateTime(fecha_inicio) &&
                  x.PersonalId == personaId).ToList();
 
        }
    }
}
