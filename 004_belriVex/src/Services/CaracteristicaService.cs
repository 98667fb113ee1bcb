/*
 * Manages characteristic records for callers working with CaracteristicaDTO, mapping to and from
 * the Caracteristica entity with AutoMapper's static mapper and delegating persistence to
 * ICaracteristicaRepository. Create and Insert both map the DTO and call the repository's Insert,
 * so they behave alike. Delete differs from the other writes: it looks the entity up by
 * CaracteristicaId and deletes that loaded instance. The listing builds each DTO by hand so the
 * display name can come from the linked Atributo when one is present.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services
{
    public class CaracteristicaService : IEntityServiceBase<CaracteristicaDTO>, ICaracteristicaService
    {
        private readonly ICaracteristicaRepository caracteristicaRepository;

        public CaracteristicaService(ICaracteristicaRepository caracteristicaRepository)
        {
            this.caracteristicaRepository = caracteristicaRepository;

        }

        public void Create(CaracteristicaDTO entity)
        {
            try
            {
                // Mapper
                var objEntity = Mapper.Map<Caracteristica>(entity);

                caracteristicaRepository.Insert(objEntity);

            } catch (Exception ex)
            {
                throw (ex);
            }
        }

        public void Delete(CaracteristicaDTO entity)
        {
            try
            {
                // Fetching by id means only the DTO's CaracteristicaId matters here; no other DTO
                // field is read.
                var objEntity = caracteristicaRepository.GetById(entity.CaracteristicaId);

                caracteristicaRepository.Delete(objEntity);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CaracteristicaDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<CaracteristicaDTO>(caracteristicaRepository.GetById(id));
            } catch (Exception ex)
            {
                throw (ex);
            }
        }

        public void Insert(CaracteristicaDTO entity)
        {
            try
            {
                var objEntity = Mapper.Map<Caracteristica>(entity);

                caracteristicaRepository.Insert(objEntity);

            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public void Insert(List<CaracteristicaDTO> entity)
        {
            throw new NotImplementedException();
        }



        public IEnumerable<CaracteristicaDTO> ListarCaracteristica(Dictionary<string, object> parameters)
        {


            // Filled one DTO at a time in the loop below.
            var lstCaracteristicaDTO = new List<CaracteristicaDTO>();

            try
            {
                IEnumerable<Caracteristica> listado_obtenido = caracteristicaRepository.ListarCaracteristica(parameters);

                foreach (Domain.Caracteristica x in listado_obtenido)
                {

                    CaracteristicaDTO caracteristicaDTOaux = Mapper.Map<CaracteristicaDTO>(x);

                    // Prefers the linked Atributo's name. A characteristic named "Rojo" whose
                    // Atributo is named "Color" yields a DTO named "Color", while one with no
                    // Atributo keeps "Rojo".
                    caracteristicaDTOaux.Nombre = x.Atributo != null ? x.Atributo.Nombre : x.Nombre;


                    lstCaracteristicaDTO.Add(caracteristicaDTOaux) ;
                }

                // Returns a fresh copy of the list; an empty repository result gives an empty
                // list.
                return lstCaracteristicaDTO.ToList();
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public CaracteristicaDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CaracteristicaDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotImplementedException();
        }

        public List<CaracteristicaDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotImplementedException();
        }

        public void Update(CaracteristicaDTO entity)
        {
            try
            {
                // Unlike Delete, Update sends the entity mapped from the DTO itself rather than a
                // stored instance.
                var objEntity = Mapper.Map<Caracteristica>(entity);

                caracteristicaRepository.Update(objEntity);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
    }
}
