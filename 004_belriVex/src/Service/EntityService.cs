/*
 * Gives every derived service the same read and write path. Reads map repository results straight
 * to DTOs. Writes map the DTO to an entity and pass the repository call to Write, which wraps it
 * in a TransactionScope, logs any exception and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using AutoMapper;
using belriVex.Infra.Factory;
using NLog;

namespace belriVex.Service
{
    /// <summary>
    /// Common CRUD of the services written over one repository: maps TDto to TEntity with the
    /// static Mapper and runs each write inside its own TransactionScope. Services override or
    /// add to it.
    /// </summary>
    public abstract class EntityService<TDto, TEntity> : IEntityServiceBase<TDto>
        where TDto : class
        where TEntity : class
    {
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();
        protected readonly IRepositoryBase<TEntity> repository;

        protected EntityService(IRepositoryBase<TEntity> repository)
        {
            this.repository = repository;
        }

        public virtual List<TDto> SearchFor(Dictionary<string, object> parameterList, string orderBy = null)
        {
            // A null filter becomes an empty dictionary; 0 and orderBy go to the repository as
            // they are.
            return Mapper.Map<List<TEntity>, List<TDto>>(repository.SearchFor(parameterList ?? new Dictionary<string, object>(), 0, orderBy));
        }

        public virtual TDto GetById(int id)
        {
            return Mapper.Map<TDto>(repository.GetById(id));
        }

        public virtual void Create(TDto entity)
        {
            Write(() => repository.Insert(Mapper.Map<TEntity>(entity)));
        }

        public virtual void Update(TDto entity)
        {
            Write(() => repository.Update(Mapper.Map<TEntity>(entity)));
        }

        public virtual void Delete(TDto entity)
        {
            Write(() => repository.Delete(Mapper.Map<TEntity>(entity)));
        }

        public virtual void Insert(List<TDto> entity)
        {
            // The whole list is inserted inside one Write, so a failure on any item rolls back all
            // of them.
            Write(() => repository.Insert(Mapper.Map<List<TDto>, List<TEntity>>(entity)));
        }

        protected void Write(Action action)
        {
            try
            {
                using (var scope = new TransactionScope())
                {
                    // Complete is reached only if the action returns. If the action throws, the
                    // scope is disposed without Complete and the transaction rolls back.
                    action();
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // The bare throw keeps the original stack trace after logging.
                throw;
            }
        }
    }
}
