/*
 * Passes TopProducto create, update, delete, lookup and list requests to the repository.
 * AutoMapper's static Mapper converts between TopProductoDto and the TopProducto domain type. The
 * write methods map the DTO to a new TopProducto, hand it to the repository and return the
 * caller's own DTO object.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class TopProductoService : ITopProductoService
    {
        private readonly ITopProductoRepository _topProductoRepository;
        public TopProductoService(ITopProductoRepository topProductoRepository)
        {
            _topProductoRepository = topProductoRepository;
        }

        public TopProductoDto DeleteTopProducto(TopProductoDto topProductoDto)
        {
            try
            {
                var topproducto = Mapper.Map<TopProducto>(topProductoDto);
                _topProductoRepository.DeleteTopProducto(topproducto);
                // Returns the input DTO, not the mapped entity, so anything the repository changes
                // on the entity is not reflected in the result.
                return topProductoDto;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public TopProductoDto InsertTopProducto(TopProductoDto topProductoDto)
        {
            try
            {
                var topproducto = Mapper.Map<TopProducto>(topProductoDto);
                // For the same reason, a value the repository sets on the inserted entity does not
                // reach the returned DTO.
                _topProductoRepository.InsertTopProducto(topproducto);
                return topProductoDto;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public TopProductoDto UpdateTopProducto(TopProductoDto topProductoDto)
        {
            // Has no try/catch; exceptions propagate straight from the repository or the mapper.
            _topProductoRepository.Update(Mapper.Map<TopProducto>(topProductoDto));
            return topProductoDto;
        }

        public IEnumerable<TopProductoDto> ListarTopProducto(Dictionary<string, object> parameters)
        {
            try
            {
                var lista = _topProductoRepository.ListarTopProducto(parameters);
                // ToList forces the repository sequence and the mapping to run before returning.
                return Mapper.Map<IEnumerable<TopProducto>, IEnumerable<TopProductoDto>>(lista).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public TopProductoDto GetById(int id)
        {
            try
            {
                return Mapper.Map<TopProductoDto>(_topProductoRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
