/*
 * Linea service with no additions: all reads and writes come from EntityService over
 * ILineaRepository.
 */
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    public class LineaService : EntityService<LineaDTO, Linea>, ILineaService
    {
        public LineaService(ILineaRepository lineaRepository) : base(lineaRepository)
        {
        }
    }
}
