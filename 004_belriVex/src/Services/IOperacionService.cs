/*
 * Declares one listing of OperacionDTO, returned as a List, with no base service.
 */
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services
{
    public interface IOperacionService
    {
        List<OperacionDTO> ListarOperacion(Dictionary<string, object> parameters);
    }
}
