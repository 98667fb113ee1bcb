/*
 * Standalone contract, not built on IRepositoryBase, that groups a system-parameter lookup,
 * id-to-string lookups and CajaChica records for a person.
 */
using belriVex.Domain;
using System.Collections.Generic;


namespace belriVex.Repositories.Contracts
{
    public interface IGeneralRepository
    {
        ParametroSistema GetParametroSistema(Dictionary<string, object> parameters);
        string GetTipoDocumento(int tipoDocumentoId);
        string GetUbigeo(int distritoId);
        IEnumerable<CajaChica> ListarCajaSession(int personaId);       
    }
}
