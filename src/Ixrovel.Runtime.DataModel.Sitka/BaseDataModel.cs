/*
 * Adds entity instances to a tenant's data container, using a repository taken from the factory
 * that was injected.
 */
using System;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Contract;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;

namespace Ixrovel.Runtime.DataModel.Sitka
{
    public class BaseDataModel
    {
        IRepositoryFactory repositoryFactory;

        public BaseDataModel(IRepositoryFactory factory)
        {
            this.repositoryFactory = factory;
        }

        public Guid AddInstance(Guid tenantId, string entityDefName, EntityField[] fields)
        {
            // The instance gets a fresh id, which is returned once the insert succeeds. Only each
            // field's name and value are copied across. Two fields with the same name make the
            // mapper's dictionary throw during the insert.
            GenericExtensibleEntity instance = new GenericExtensibleEntity(entityDefName, Guid.NewGuid());
            foreach (EntityField field in fields)
            {
                instance.Fields.Add(new Field(field.Name, field.Value));
            }
            using (Repository<GenericExtensibleEntity> repository = this.repositoryFactory.GetDataRepository(tenantId))
            {
                repository.Insert(instance);
            }
            return instance.Id;
        }
    }
}
