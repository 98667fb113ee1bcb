/*
 * Declares TopProductoDto operations without a base service: a dictionary-driven list, insert,
 * update and delete calls that each take and return a TopProductoDto, and a lookup by integer.
 */
using belriVex.Transport;
using System.Collections.Generic;

namespace belriVex.Services.Contratos
{
    public interface ITopProductoService
    {
        IEnumerable<TopProductoDto> ListarTopProducto(Dictionary<string, object> parameters);
        TopProductoDto InsertTopProducto(TopProductoDto topProductoDto);
        TopProductoDto UpdateTopProducto(TopProductoDto topProductoDto);
        TopProductoDto DeleteTopProducto(TopProductoDto topProductoDto);
        TopProductoDto GetById(int v);
    }
}
