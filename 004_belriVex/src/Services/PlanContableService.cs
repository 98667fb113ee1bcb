/*
 * Moves PlanContable records between callers and the repository. Create and Update map the
 * incoming PlanContableDTO to a PlanContable domain object and pass it to the repository, while
 * GetById and ListarPlanContable map repository results back to DTOs. All mapping uses the static
 * AutoMapper Mapper, so its configuration must be set up before any of these methods run. Each
 * method catches an exception and rethrows it, so callers see the same exception type the
 * repository or mapper raised.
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
    public class PlanContableService : IEntityServiceBase<PlanContableDTO>, IPlanContableService
    {
        /// <summary>
        /// Set once by the constructor and used by every implemented method; it is never
        /// null-checked, so a null injection fails on first use.
        /// </summary>
        private IPlanContableRepository planContableRepository;
        public PlanContableService(IPlanContableRepository planContableRepository)
        {
            this.planContableRepository = planContableRepository;
        }
        public void Create(PlanContableDTO entity)
        {
            try
            {
                // The static Mapper needs a map from PlanContableDTO to PlanContable, otherwise
                // Map throws before the repository is called.
                PlanContable planContableBE = Mapper.Map<PlanContable>(entity);
                this.planContableRepository.Insert(planContableBE);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public PlanContableDTO GetById(int id)
        {
            try
            {
                return Mapper.Map<PlanContableDTO>(this.planContableRepository.GetById(id));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<PlanContableDTO> ListarPlanContable(Dictionary<string, object> parameters)
        {
            try
            {
                // The caller's parameter dictionary goes to the repository unchanged, and ToList
                // returns the mapped rows as a concrete list.
                return Mapper.Map<IEnumerable<PlanContableDTO>>(planContableRepository.ListarPlanContable(parameters)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(PlanContableDTO entity)
        {
            try
            {
                PlanContable planContableBE = Mapper.Map<PlanContable>(entity);
                this.planContableRepository.Update(planContableBE);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Delete(PlanContableDTO entity) { throw new NotImplementedException(); }
        public void Insert(List<PlanContableDTO> entity) { throw new NotImplementedException(); }
        public List<PlanContableDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
    }
}
