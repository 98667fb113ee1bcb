/*
 * Reads commercial document types through the shared DbSet: an exact lookup by codigo, and a
 * listing whose optional filters are ANDed onto an always-true predicate; the dictionary lookup
 * takes the first row of that listing.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    /// <summary>
    /// Commercial document types (SUNAT codes such as "01" invoice, "03" receipt, "09" guide, and
    /// internal ones such as "200" quotation).
    /// </summary>
    public class DocumentoComercialRepository : RepositoryBase<DocumentoComercial>, IDocumentoComercialRepository
    {
        public DocumentoComercialRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        public DocumentoComercial GetDocumentoComercial(string codigo)
        {
            // Returns the first row with that codigo or null; no OrderBy is applied, so among
            // duplicate codes the query does not fix which row comes first.
            return _DbSet.Where(x => x.Codigo == codigo).FirstOrDefault();
        }

        /// <summary>
        /// By "documentoComercialId" or "codigo"; null when none matches.
        /// </summary>
        public DocumentoComercial GetDocumentoComercial(Dictionary<string, object> parameters)
        {
            // Runs the full listing, already sorted by Codigo and loaded into memory, then keeps
            // its first element, so with several matches the lowest Codigo wins.
            return ListarDocumentoComercial(parameters).FirstOrDefault();
        }

        /// <summary>
        /// "documentoComercialId" and "codigo" match exactly, "nombre" as a substring.
        /// </summary>
        public IEnumerable<DocumentoComercial> ListarDocumentoComercial(Dictionary<string, object> parameters)
        {
            // Starts from a predicate that accepts every row, so an empty dictionary lists all
            // types; each key present adds one AND condition.
            var predicate = PredicateBuilder.True<DocumentoComercial>();
            if (parameters.ContainsKey("documentoComercialId"))
            {
                int documentoComercialId = Convert.ToInt32(parameters["documentoComercialId"]);
                predicate = predicate.And(x => x.DocumentoComercialId == documentoComercialId);
            }
            if (parameters.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.Codigo == codigo);
            }
            if (parameters.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameters["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(nombre));
            }
            return _DbSet.Where(predicate).OrderBy(x => x.Codigo).ToList();
        }
    }
}
