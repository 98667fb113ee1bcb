/*
 * Serves contacts by having Filtrar load every contact through the generic SearchFor and narrow
 * the list in memory. The SearchFor override, the dictionary and id overloads and the text search
 * all build on Filtrar. The Task-returning methods hand back tasks that are already completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// Contacts of customers and suppliers, over the generic repository (Contacto has no
    /// repository of its own). Filters: clienteId, contactoId, estado (keys case-insensitive).
    /// </summary>
    public class ContactoService : EntityService<ContactoDTO, Contacto>, IContactoService
    {
        public ContactoService(IRepositoryBase<Contacto> contactoRepository) : base(contactoRepository)
        {
        }

        public override List<ContactoDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null)
        {
            return Mapper.Map<List<Contacto>, List<ContactoDTO>>(Filtrar(parameterList).ToList());
        }

        public void InsertarContacto(ContactoDTO contactoDTO)
        {
            // A null or empty state becomes "A" before Create maps and inserts the DTO; any other
            // value is kept.
            contactoDTO.Estado = string.IsNullOrEmpty(contactoDTO.Estado) ? "A" : contactoDTO.Estado;
            Create(contactoDTO);
        }

        public Task<IEnumerable<ContactoDTO>> ListarContacto(string query)
        {
            var texto = (query ?? string.Empty).Trim();
            // This is a case-insensitive substring test on the trimmed query, so " sur " becomes
            // "sur" and matches "Oficina SUR". A null NombreContacto is read as empty, and
            // Take(15) caps the result.
            var list = Filtrar(null).Where(x => (x.NombreContacto ?? string.Empty).IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0);
            return Task.FromResult(Mapper.Map<IEnumerable<Contacto>, IEnumerable<ContactoDTO>>(list.Take(15).ToList()));
        }

        public Task<IEnumerable<ContactoDTO>> ListarContacto(int id)
        {
            return ListarContactoAsync(new Dictionary<string, object> { { "contactoId", id } });
        }

        public Task<IEnumerable<ContactoDTO>> ListarContactoAsync(Dictionary<string, object> parameters)
        {
            // Task.FromResult wraps a synchronous call, so the work is already done before the
            // task is returned.
            return Task.FromResult(ListarContacto(parameters));
        }

        public IEnumerable<ContactoDTO> ListarContacto(Dictionary<string, object> parameters)
        {
            return SearchFor(parameters);
        }

        private IEnumerable<Contacto> Filtrar(Dictionary<string, object> parameters)
        {
            // The copy uses OrdinalIgnoreCase, so "ClienteId" and "clienteid" both hit the checks
            // below; a null dictionary means no filters at all.
            var filtros = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>(), StringComparer.OrdinalIgnoreCase);
            // Every contact is fetched with an empty filter, and the Where calls below then run as
            // LINQ to Objects on that list.
            IEnumerable<Contacto> list = repository.SearchFor(new Dictionary<string, object>(), 0, null);
            if (filtros.ContainsKey("clienteId"))
            {
                // Convert.ToInt32 takes 5 or "5" alike; a non-numeric string throws
                // FormatException.
                var clienteId = Convert.ToInt32(filtros["clienteId"]);
                list = list.Where(x => x.ClienteId == clienteId);
            }
            if (filtros.ContainsKey("contactoId"))
            {
                var contactoId = Convert.ToInt32(filtros["contactoId"]);
                list = list.Where(x => x.ContactoId == contactoId);
            }
            if (filtros.ContainsKey("estado"))
            {
                var estado = filtros["estado"].ToString();
                list = list.Where(x => x.Estado == estado);
            }
            return list;
        }
    }
}
