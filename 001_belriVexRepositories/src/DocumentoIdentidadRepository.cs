/*
 * Filters DocumentoIdentidad rows by optional keys in a string-keyed parameter dictionary. Each
 * query method starts from PredicateBuilder.True and ANDs one clause per key present, so absent
 * keys add no condition and an empty dictionary matches every row. BuildWhere and SearchFor feed
 * the base class's search with substring matching on codigo and nombre. GetDocumentoIdentidad and
 * ListarDocumentoIdentidad query the context directly with exact matches.
 */
using belriVex.Repositories.Contracts;
using belriVex.Infra.Factory;
using belriVex.Domain;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System;
using System.Linq.Expressions;
using belriVex.Infra.Data;

namespace belriVex.Repositories {
    public class DocumentoIdentidadRepository : RepositoryBase<DocumentoIdentidad>, IDocumentoIdentidadRepository {
        public DocumentoIdentidadRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext) {
        }

        /// <summary>
        /// Searches eager-load no navigation properties, because the base class receives an empty
        /// include list.
        /// </summary>
        public override string[] IncludeEntity() {
            string[] includes = new string[] { };
            return includes;
        }

        /// <summary>
        /// Codigo and nombre match as substrings, so "DN" matches "DNI", while estado must match
        /// exactly. Keys other than these three are ignored.
        /// </summary>
        public override Expression<Func<DocumentoIdentidad, bool>> BuildWhere(Dictionary<string, object> parameterList) {
            Expression<Func<DocumentoIdentidad, bool>> where = PredicateBuilder.True<DocumentoIdentidad>();
            if (parameterList.ContainsKey("codigo")) {
                string codigo = Convert.ToString(parameterList["codigo"]);
                where = where.And(x => x.Codigo.Contains(codigo));
            }
            if (parameterList.ContainsKey("estado")) {
                string estado = Convert.ToString(parameterList["estado"]);
                where = where.And(x => x.Estado == estado);
            }
            if (parameterList.ContainsKey("nombre")) {
                string nombre = Convert.ToString(parameterList["nombre"]);
                where = where.And(x => x.Nombre.Contains(nombre));
            }
            return where;
        }

        public override List<DocumentoIdentidad> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy) {
            // The include list and the predicate are rebuilt on every call and passed to the base
            // ExecuteSearch together with orderBy.
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        public DocumentoIdentidad GetDocumentoIdentidad(Dictionary<string, object> parameters) {
            Expression<Func<DocumentoIdentidad, bool>> filtro = PredicateBuilder.True<DocumentoIdentidad>();
            if (parameters.ContainsKey("documentoIdentidadId")) {
                // Convert.ToInt32 throws if the value cannot be converted to an int, such as a
                // non-numeric string.
                int documentoIdentidadId = Convert.ToInt32(parameters["documentoIdentidadId"]);
                filtro = filtro.And(x => x.DocumentoIdentidadId== documentoIdentidadId);
            }
            if(parameters.ContainsKey("codigo")) {
                string codigo = Convert.ToString(parameters["codigo"]);
                // Unlike BuildWhere, codigo here must match exactly.
                filtro = filtro.And(x => x.Codigo== codigo);
            }
            if(parameters.ContainsKey("estado")) {
                string estado = Convert.ToString(parameters["estado"]);
                filtro = filtro.And(x => x.Estado == estado);
            }
            // Returns null when no row satisfies the filter. With several matches there is no
            // ordering, so which one comes back is not fixed.
            return _applicationDbContext.DocumentoIdentidad.Where(filtro).FirstOrDefault(); ;
        }

        public IEnumerable<DocumentoIdentidad> ListarDocumentoIdentidad(Dictionary<string, object> parameters) {
            Expression<Func<DocumentoIdentidad, bool>> filtro = PredicateBuilder.True<DocumentoIdentidad>();
            if (parameters.ContainsKey("documentoIdentidadId")) {
                int documentoIdentidadId = Convert.ToInt32(parameters["documentoIdentidadId"]);
                filtro = filtro.And(x => x.DocumentoIdentidadId== documentoIdentidadId);
            }
            if(parameters.ContainsKey("codigo")) {
                string codigo = Convert.ToString(parameters["codigo"]);
                filtro = filtro.And(x => x.Codigo== codigo);
            }
            if(parameters.ContainsKey("estado")) {
                string estado = Convert.ToString(parameters["estado"]);
                filtro = filtro.And(x => x.Estado == estado);
            }
            // ToList runs the query immediately, so callers get a materialized list rather than a
            // deferred query.
            return _applicationDbContext.DocumentoIdentidad.Where(filtro).ToList();
        }
    }
}
