/*
 * Exercises Repository<T> against per-tenant storage containers. A container for a unique tenant
 * id is created before any test and deleted after all of them, and each test opens a repository in
 * a using block and either asserts on what it reads back or expects an exception. Two nested
 * mappers convert between typed entities and the flexible Entity bag of named properties:
 * MyEntityMapper does it by hand, and GenericMapper<T> does it by reflection over public
 * properties, keeping unmatched keys as Fields. Search tests build query strings of the form where
 * e["Name"]=="value". A cross-tenant test runs one such query over four freshly created containers
 * through CrossTenantSearch, with the static Search helper as the per-tenant callback. Entities a
 * test does not delete stay in the shared container until class cleanup.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Ixrovel.Runtime.Sitka.ServiceAgent.Tests.Mocks;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;
using System.Collections.ObjectModel;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using System.Linq;
using System.Globalization;
using Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers;
using System.Reflection;
using Ixrovel.Runtime.Sitka.ServiceAgent.CrossTenant;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Tests
{
    [TestClass()]
    public class RepositoryFixture
    {
        /// <summary>
        /// The GUID suffix gives each run its own tenant name. The value is fixed once when the
        /// class loads and is shared by every test that uses tenantId.
        /// </summary>
        private static string tenantId = string.Format("ObneVan.Tests_{0}", Guid.NewGuid());

        /// <summary>
        /// Both the number of entities ShouldQueryByMultipleProperties inserts and the number of
        /// field clauses its query ORs together.
        /// </summary>
        public const int CountTestEntities = 40;

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        {
            //Setup
            if (ContainerManager.ContainerExistsForTenant(tenantId))
            {
                // Deleting first means the tests start against an empty container even if one with
                // this name already exists.
                ContainerManager.DeleteContainer(tenantId);
            }
            // Every test that uses tenantId depends on this container existing; without it their
            // inserts would behave like the "wrongTenant" cases.
            ContainerManager.CreateContainer(tenantId);
        }

        /// <summary>
        /// Runs once after all tests and removes the container together with anything the tests
        /// left in it.
        /// </summary>
        [ClassCleanup]
        public static void MyClassCleanup()
        {
            //Cleaunp
            ContainerManager.DeleteContainer(tenantId);
        }

        /// <summary>
        /// The repository points at "wrongTenant", for which this class creates no container, so
        /// Insert must throw InsertException. The expectation lives in the attribute, not in the
        /// body.
        /// </summary>
        [TestMethod()]
        [ExpectedException(typeof(InsertException))]
        public void ShouldNotCreateEntityInstanceOnRepositoryCreatedForUnexistingTenant()
        {
            //Given
            using (Repository<MockEntity> repository = new Repository<MockEntity>("wrongTenant", new MockEntityMapper()))
            {
                Guid xId = Guid.NewGuid();
                MockEntity entity = new MockEntity(xId);

                //When
                repository.Insert(entity);

                //Then
                //InsertException
            }
        }

        [TestMethod()]
        [ExpectedException(typeof(DeleteException))]
        public void ShouldNotDeleteUnexistingEntityId()
        {
            using (Repository<MockEntity> repository = new Repository<MockEntity>("wrongTenant", new MockEntityMapper()))
            {
                // Same unknown tenant: deleting a random id must raise DeleteException.
                repository.Delete(Guid.NewGuid());
            }
        }

        [TestMethod()]
        [ExpectedException(typeof(GetException))]
        public void ShouldNotGetUnexistingId()
        {
            using (Repository<MockEntity> repository = new Repository<MockEntity>("wrongTenant", new MockEntityMapper()))
            {
                // On an unknown tenant GetById must throw GetException. In an existing tenant, by
                // contrast, a missing id returns null, as the delete tests assert.
                repository.GetById(Guid.NewGuid());
            }
        }

        [TestMethod()]
        public void ShouldCreateSimpleEntityAndDeleteIt()
        {
            //Given
            using (Repository<MockCacheableEntity> repository = new Repository<MockCacheableEntity>(tenantId, new MockCacheableEntityMapper()))
            {
                Guid xId = Guid.NewGuid();
                MockCacheableEntity entity = new MockCacheableEntity(xId);

                //When
                repository.Insert(entity);
                // Reads back through the same repository straight after the insert.
                MockCacheableEntity entityRetrieved = repository.GetById(xId);

                //Then
                Assert.IsNotNull(entityRetrieved);
                // A freshly loaded entity must report IsCached as false.
                Assert.IsFalse(entityRetrieved.IsCached);

                //When 2
                repository.Delete(xId);

                //Then
                Assert.IsNull(repository.GetById(xId));
            }
        }

        /// <summary>
        /// A typed entity with one strongly typed member, timeStamp; everything else goes into the
        /// Fields collection inherited from ExtensibleEntity.
        /// </summary>
        public class MyEntity : ExtensibleEntity
        {
            public DateTime timeStamp;
        }

        public class MyEntityMapper : EntityMapper<MyEntity>
        {
            /// <summary>
            /// Parses Id from its string form and routes the "timeStamp" key into the typed field
            /// by a cast. Every other key becomes a Field, so no property of the flexible entity is
            /// dropped. The cast requires the stored value to still be a DateTime.
            /// </summary>
            public override MyEntity ToType(Entity flexibleEntity)
            {
                MyEntity entity = new MyEntity();
                entity.Id = new Guid(flexibleEntity.Id);

                foreach (string key in flexibleEntity.Properties.Keys)
                {
                    switch (key)
                    {
                        case "timeStamp":
                            entity.timeStamp = (DateTime)flexibleEntity.Properties[key];
                            break;
                        default:
                            entity.Fields.Add(new Entities.Field(key, flexibleEntity.Properties[key]));
                            break;
                    }
                }

                return entity;
            }

            public override Entity FromType(MyEntity entity)
            {
                // Kind is set to the runtime type name as returned by Type.ToString.
                Entity flexibleEntity = EntityManager.CreateEntity(typeof(MyEntity).ToString(), entity.Id.ToString());
                flexibleEntity.Properties = new Dictionary<string, object>();
                flexibleEntity.Properties.Add("timeStamp", entity.timeStamp);
                foreach (Entities.Field field in entity.Fields)
                {
                    // Dictionary.Add throws ArgumentException if a Field is named "timeStamp" or
                    // if two Fields share a name.
                    flexibleEntity.Properties.Add(field.Name, field.Value);
                }

                return flexibleEntity;
            }
        }

        [TestMethod()]
        public void ShouldCreateSimpleTypedEntityWithDateAndDeleteIt()
        {
            // Uses the four-argument constructor with a null third argument and an explicit
            // DefaultTenantManager.
            using (Repository<MyEntity> repository = new Repository<MyEntity>(tenantId, new MyEntityMapper(), null, new DefaultTenantManager()))
            {
                Guid xId = Guid.NewGuid();
                MyEntity entity = new MyEntity();
                entity.timeStamp = DateTime.Now; 
                entity.Id = xId;
                // The same moment is stored twice: once typed and once as the extensible Field
                // "ts2".
                entity.Fields.Add(new Field("ts2", entity.timeStamp));


                repository.Insert(entity);
                MyEntity entityRetrieved = repository.GetById(xId);

                // Both sides go through ToLocalTime, so a value that comes back with UTC kind
                // still compares equal to the local original.
                Assert.AreEqual(entity.timeStamp.ToLocalTime(), entityRetrieved.timeStamp.ToLocalTime());
            }
        }

        /// <summary>
        /// A typed entity for the reflection mapper. Its three plain properties map to named
        /// properties, while IsCached satisfies ICacheableEntity and is skipped by GenericMapper.
        /// </summary>
        public class AnEntity : ExtensibleEntity, ICacheableEntity
        {
            string aString;
            int aNumber;
            bool aBoolean;
            bool isCached;

            public string AString
            {
                get { return aString; }
                set { aString = value; }
            }

            public int ANumber
            {
                get { return aNumber; }
                set { aNumber = value; }
            }

            public bool ABoolean
            {
                get { return aBoolean; }
                set { aBoolean = value; }
            }

            public bool IsCached
            {
                get { return isCached; }
                set { isCached = value; }
            }
        }

        [TestMethod()]
        public void ShouldMapFlexEntityIntoAnEntity()
        {
            Entity entity = new Entity();
            entity.Id = Guid.NewGuid().ToString();
            entity.Kind = typeof(AnEntity).ToString();
            entity.Properties = new Dictionary<string, object>();
            entity.Properties["AString"] = "Title";
            entity.Properties["ANumber"] = 1;
            entity.Properties["ABoolean"] = true;
            // AnEntity has no property named "Extensible", so the mapper must place it into
            // Fields.
            entity.Properties["Extensible"] = "SomeValue";

            GenericMapper<AnEntity> mapper = new GenericMapper<AnEntity>();

            AnEntity anEntity = mapper.ToType(entity);

            Assert.AreEqual(anEntity.AString, entity.Properties["AString"]);
            Assert.AreEqual(anEntity.ANumber, entity.Properties["ANumber"]);
            // Fields[0] is valid here because "Extensible" is the only key without a typed
            // property.
            Assert.AreEqual(anEntity.Fields[0].Value, entity.Properties["Extensible"]);
            Assert.AreEqual(anEntity.ABoolean, entity.Properties["ABoolean"]);
            // The mapper never sets IsCached, so it keeps its default false.
            Assert.IsFalse(anEntity.IsCached);
        }

        [TestMethod()]
        public void ShouldMapFlexEntityIntoTandBack()
        {
            Entity entity = new Entity();
            entity.Id = Guid.NewGuid().ToString();
            entity.Kind = typeof(AnEntity).ToString();
            // Version is set but not compared after the round trip.
            entity.Version = 2;
            entity.Properties = new Dictionary<string, object>();
            entity.Properties["AString"] = "Title";
            entity.Properties["ANumber"] = 1;
            entity.Properties["ABoolean"] = true;
            entity.Properties["Extensible"] = "SomeValue";
            // "Date" and "Bool" also lack a typed property, so they become Fields as well and must
            // survive FromType under the same names.
            entity.Properties["Date"] = DateTime.Now;
            entity.Properties["Bool"] = true;

            GenericMapper<AnEntity> mapper = new GenericMapper<AnEntity>();

            AnEntity anEntity = mapper.ToType(entity);

            Assert.AreEqual(anEntity.AString, entity.Properties["AString"]);
            Assert.AreEqual(anEntity.ANumber, entity.Properties["ANumber"]);
            Assert.AreEqual(anEntity.Fields[0].Value, entity.Properties["Extensible"]);
            Assert.AreEqual(anEntity.ABoolean, entity.Properties["ABoolean"]);
            Assert.IsFalse(anEntity.IsCached);

            // FromType writes the typed properties first and then the Fields, so each original key
            // comes back under its own name.
            Entity entityBack = mapper.FromType(anEntity);

            // Id makes the trip string to Guid to string and must come back equal to the original.
            Assert.AreEqual<string>(entity.Id, entityBack.Id);
            Assert.AreEqual<string>(entity.Kind, entityBack.Kind);
            Assert.AreEqual(entity.Properties["AString"], entityBack.Properties["AString"]);
            Assert.AreEqual(entity.Properties["ANumber"], entityBack.Properties["ANumber"]);
            Assert.AreEqual(entity.Properties["Extensible"], entityBack.Properties["Extensible"]);
            Assert.AreEqual(entity.Properties["Date"], entityBack.Properties["Date"]);
            Assert.AreEqual(entity.Properties["Bool"], entityBack.Properties["Bool"]);
            Assert.AreEqual(entity.Properties["ABoolean"], entityBack.Properties["ABoolean"]);
        }

        /// <summary>
        /// Maps any IEntity with a parameterless constructor purely by reflection. Property names
        /// must match dictionary keys exactly, and keys with no matching property are carried as
        /// Fields.
        /// </summary>
        public class GenericMapper<T> : EntityMapper<T> where T : IEntity, new()
        {
            public override T ToType(Entity flexibleEntity)
            {
                PropertyInfo[] typeProperties = typeof(T).GetProperties();
                // A property of T counts as typed data only if Entity has no property of the same
                // name and it is not Fields, IsCached or Kind. Id is therefore excluded because
                // Entity has an Id. For AnEntity this leaves AString, ANumber and ABoolean.
                var extensibleProperties = typeProperties.Where(p=>typeof(Entity).GetProperty(p.Name) == null)
                    .Where(p=>p.Name != "Fields" && p.Name != "IsCached" && p.Name != "Kind")
                    .Select(p=>new { Name=p.Name, Generic=false });
                // Every key in the flexible entity that has no typed counterpart becomes a generic
                // entry; with the first test's data that is just "Extensible".
                var missing = flexibleEntity.Properties.Keys
                    .Except(extensibleProperties.Select(p => p.Name))
                    .Select(p => new { Name = p, Generic = true });
                // Union compares the anonymous items by both Name and Generic. The two sets are
                // disjoint by name, so nothing merges.
                var all = extensibleProperties.Union(missing);
                T entity = new T();

                entity.Id = new Guid(flexibleEntity.Id);
                // Kind is copied only when T exposes a property by that name.
                if (entity.GetType().GetProperty("Kind") != null)
                {
                    entity.GetType().GetProperty("Kind").SetValue(entity, flexibleEntity.Kind, null);
                }
                foreach (var property in all)
                {
                    if (property.Generic)
                    {
                        Field field = new Field(property.Name, flexibleEntity.Properties[property.Name]);
                        entity.Fields.Add(field);
                    }
                    else
                    {
                        // The typed branch indexes Properties directly, so every typed property of
                        // T needs a key in the flexible entity or the lookup throws
                        // KeyNotFoundException.
                        PropertyInfo myTypeProp = typeProperties.Where(p => p.Name == property.Name).SingleOrDefault();
                        // Convert.ChangeType coerces the stored value to the property's type; for
                        // example, a long 1 becomes the int 1 for ANumber.
                        object value = Convert.ChangeType(flexibleEntity.Properties[property.Name], myTypeProp.PropertyType);
                        myTypeProp.SetValue(entity, value, null);
                    }
                }

                return entity;
            }

            public override Entity FromType(T entity)
            {
                Entity flexibleEntity = new Entity();
                flexibleEntity.Id = entity.Id.ToString();
                // Without a Kind property, the runtime type name is used. That matches what the
                // tests put into Kind before mapping.
                if (entity.GetType().GetProperty("Kind") == null)
                {
                    flexibleEntity.Kind = entity.GetType().ToString();
                }
                else
                {
                    flexibleEntity.Kind = entity.GetType().GetProperty("Kind").GetValue(entity, null).ToString();                
                }
                flexibleEntity.Properties = new Dictionary<string, object>();
                // Unlike ToType, this keeps every public property except Fields, IsCached and Id.
                // For AnEntity it writes AString, ANumber and ABoolean.
                var myTypeProperties = entity.GetType().GetProperties()
                    .Where(p => (p.Name != "Fields" && p.Name != "IsCached" && p.Name != "Id"));
                foreach (PropertyInfo typeProperty in myTypeProperties)
                {
                    flexibleEntity.Properties.Add(typeProperty.Name, typeProperty.GetValue(entity, null));
                }

                foreach (Field field in entity.Fields)
                {
                    // Add throws if a Field name repeats or equals one of the typed property names
                    // already written.
                    flexibleEntity.Properties.Add(field.Name, field.Value);
                }

                return flexibleEntity;
            }
        }

        [TestMethod()]
        public void ShouldINsertGenericExtensibleEntityRetrieveAndDelete()
        {
            using (Repository<GenericExtensibleEntity> repository = new Repository<GenericExtensibleEntity>(tenantId, new GenericExtensibleEntityMapper(), null))
            {
                Guid xId = Guid.NewGuid();

                //Given
                GenericExtensibleEntity entity = new GenericExtensibleEntity("My Entity", xId);
                entity.Fields.Add(new Field("Field1", "Value1"));
                // Setting Field2 twice exercises SetFieldValue on a name that already has a value.
                entity.SetFieldValue("Field2", "Value2");
                entity.SetFieldValue("Field2", "Value_2");

                //When
                repository.Insert(entity);
                GenericExtensibleEntity entityRetrieved = repository.GetById(xId);

                //Then
                Assert.IsNotNull(entityRetrieved);
                Assert.AreEqual<Guid>(entity.Id, entityRetrieved.Id);
                Assert.IsFalse(entityRetrieved.IsCached);
                // Fields are compared by position, so this relies on field order surviving insert
                // and retrieval.
                Assert.AreEqual(entity.Fields[0].Value, entityRetrieved.Fields[0].Value);
                Assert.AreEqual(entity.Fields[1].Value, entityRetrieved.Fields[1].Value);

                //Delete
                repository.Delete(xId);

                Assert.IsNull(repository.GetById(xId));
            }
        }

        [TestMethod()]
        public void ShouldInsertEntityWithFieldAndSearchByIt()
        {
            using (Repository<MockExtendedEntity> repository = new Repository<MockExtendedEntity>(tenantId, new MockExtendedEntityMapper()))
            {
                //Given two entities
                Guid id1 = Guid.NewGuid();
                Guid id2 = Guid.NewGuid();
                string tag1 = "Tag 1";
                MockExtendedEntity mock1 = new MockExtendedEntity(id1, tag1);
                MockExtendedEntity mock2 = new MockExtendedEntity(id2, tag1);

                //When
                repository.Insert(mock1);
                repository.Insert(mock2);
                // Produces where e["Tag"]=="Tag 1"; the tag value is placed inside the quotes as
                // is.
                string query = string.Format("where e[\"{0}\"]==\"{1}\"", "Tag", tag1);
                List<MockExtendedEntity> mockList = new List<MockExtendedEntity>(repository.Search(query));

                //Then
                Assert.AreEqual<int>(2, mockList.Count); //Asserts that 2 entities must be found for a give tag
                Assert.IsTrue(mockList.Exists((MockExtendedEntity mock) => { return id1 == mock.Id; }));
                Assert.IsTrue(mockList.Exists((MockExtendedEntity mock) => { return id2 == mock.Id; }));
                // Besides matching ids, every result must carry the searched tag.
                mockList.ForEach((MockExtendedEntity mock) => { Assert.AreEqual<string>(tag1, mock.Tag); });
                //Delete
                repository.Delete(id1);
                repository.Delete(id2);

                //Then
                Assert.IsNull(repository.GetById(id1));
                Assert.IsNull(repository.GetById(id2));
            }        
        }

        [TestMethod()]
        public void ShouldCreateEntityWithFieldNameContainingSharpChar()
        {
            using (Repository<GenericExtensibleEntity> repository = new Repository<GenericExtensibleEntity>(tenantId, new GenericExtensibleEntityMapper()))
            {
                Guid xId = Guid.NewGuid();

                //Given
                GenericExtensibleEntity entity = new GenericExtensibleEntity("mockEntity", xId);
                // The field name contains '#', which must survive storage and lookup by name.
                entity.Fields.Add(new Field("C#", "C# rules!"));

                //When
                repository.Insert(entity);
                GenericExtensibleEntity entityRetrieved = repository.GetById(xId);

                //Then
                Assert.IsNotNull(entityRetrieved);
                Assert.AreEqual<string>("C# rules!", entityRetrieved.GetFieldValue("C#"));
                // LoadAll on this tenant must also return the entity just inserted.
                Assert.IsTrue(repository.LoadAll().Any(e => e.Id == xId));

                //Delete
                repository.Delete(xId);
                Assert.IsNull(repository.GetById(xId));
            }
        }
        [TestMethod()]
        public void ShouldGetAllEntitiesInserted()
        {
            //Given three entities
            using (Repository<MockEntity> repository = new Repository<MockEntity>(tenantId, new MockEntityMapper()))
            {
                //Given
                Guid Id1 = Guid.NewGuid();
                Guid Id2 = Guid.NewGuid();
                Guid Id3 = Guid.NewGuid();

                MockEntity[] myArray = new MockEntity[] { 
                    new MockEntity(Id1), 
                    new MockEntity(Id2), 
                    new MockEntity(Id3) };
                Collection<MockEntity> mockEntities = new Collection<MockEntity>(myArray);

                //When
                repository.Insert(mockEntities[0]);
                repository.Insert(mockEntities[1]);
                repository.Insert(mockEntities[2]);
                
                // The count assertion below requires LoadAll to return exactly the three entities
                // inserted here.
                List<MockEntity> mockList = new List<MockEntity>(repository.LoadAll());

                //Then
                Assert.AreEqual<int>(3, mockList.Count); //Asserts that 3 entities exists
                Assert.IsTrue(mockList.Exists((MockEntity mock) => { return Id1 == mock.Id; }));
                Assert.IsTrue(mockList.Exists((MockEntity mock) => { return Id2 == mock.Id; }));
                Assert.IsTrue(mockList.Exists((MockEntity mock) => { return Id3 == mock.Id; }));
            }        
        
        }

        [TestMethod()]
        public void ShouldUpdateEntityThenDeleteIt()
        {
            using (Repository<MockExtendedEntity> repository = new Repository<MockExtendedEntity>(tenantId, new MockExtendedEntityMapper()))
            {
                Guid xId = Guid.NewGuid();

                //Given
                MockExtendedEntity entity = new MockExtendedEntity(xId, "Original");

                //When
                repository.Insert(entity);
                entity = repository.GetById(xId);

                //Then
                Assert.AreEqual<string>("Original", entity.Tag);

                //When
                entity.Tag = "Modified";
                // Update persists the changed Tag, and the following GetById reads it back from
                // the store.
                repository.Update(entity);

                //Then
                Assert.AreEqual<string>("Modified", repository.GetById(xId).Tag);

                //Delete
                repository.Delete(xId);

                Assert.IsNull(repository.GetById(xId));
            }
        }

        [TestMethod()]
        [ExpectedException(typeof(UpdateException))]
        public void ShouldFailToUpdateNonExistentEntity()
        {
            //Given
            using (Repository<MockEntity> repository = new Repository<MockEntity>(tenantId, new MockEntityMapper(), null))
            {
                Guid xId = Guid.NewGuid();
                MockEntity entity = new MockEntity(xId);

                // This id was never inserted, so Update must raise UpdateException.
                repository.Update(entity);
            }
        }

        [TestMethod()]
        public void ShouldQueryByMultipleProperties()
        {

            // Random is unseeded, so the data differs on every run. The assertion still holds
            // because the expected count is computed from the same random choices.
            Random random = new Random();

            using (Repository<GenericExtensibleEntity> repository = new Repository<GenericExtensibleEntity>(tenantId, new GenericExtensibleEntityMapper()))
            {
                // appears[j] counts the entities whose field j holds the marker value
                // "valueFieldData".
                int[] appears = new int[CountTestEntities];
                for (int i = 0; i < CountTestEntities; i++)
                {
                    appears[i] = 0;
                }

                //Given
                for (int i = 0; i < CountTestEntities; i++)
                {
                    var entity = new GenericExtensibleEntity("EntityTest", Guid.NewGuid());
                    // This flag lets an entity carry the marker in at most one field; once the
                    // marker is used, the remaining fields get ordinary values.
                    bool insertFixValue = true;
                    // Entity i gets fields field0 through field(i-1), so entity 0 has none and
                    // entity 39 has 39.
                    for (int j = 0; j < i; j++)
                    {
                        // Next(9999) returns 0 to 9998, so each field has a 500 in 9999 chance,
                        // about 5%, of taking the marker until one does.
                        if (random.Next(9999) < 500 && insertFixValue)
                        {
                            insertFixValue = false;
                            appears[j]++;
                            entity.Fields.Add(new Field("field" + j.ToString(), "valueFieldData"));
                        }
                        else
                        {
                            entity.Fields.Add(new Field("field" + j.ToString(), "value field" + j.ToString()));
                        }
                    }
                    repository.Insert(entity);

                }

                // {0} is replaced below by the ORed field clauses; the Kind filter keeps other
                // GenericExtensibleEntity kinds in the shared container out of the count.
                string query = "where e.Kind==\"EntityTest\" && ({0})";
                string queryFields = string.Empty;

                for (int i = 0; i < CountTestEntities; i++)
                {
                    // One clause is added per index 0 to 39. With three indexes the result would
                    // be e["field0"]=="valueFieldData" || e["field1"]=="valueFieldData" ||
                    // e["field2"]=="valueFieldData". No entity has field39, so that last clause
                    // never matches.
                    queryFields += " e[\"field" + i.ToString() + "\"]==\"valueFieldData\"";
                    if (i < (CountTestEntities - 1))
                    {
                        queryFields += " || ";
                    }
                }
                query = string.Format(CultureInfo.InvariantCulture, query, queryFields);

                // Each entity holds the marker at most once, so the sum of appears equals the
                // number of entities the OR query should match.
                int found = 0;
                foreach (int count in appears)
                {
                    found = found + count;
                }

                //When
                var entities = repository.Search(query);
                int countEntities = 0;

                // Counting by enumeration works for whatever enumerable Search returns.
                foreach (var entity in entities)
                {
                    countEntities++;
                }
                //Then
                Assert.IsNotNull(entities);
                Assert.AreEqual<int>(found, countEntities);
            }
        }

        [TestMethod()]
        public void ShouldReturnAllEntitiesQueriedFromMultipleTenants()
        {
            // Four named tenants, separate from the class tenant. Each is recreated below so its
            // count starts at zero.
            string[] tenants = { "tenant1", "tenant2", "tenant3", "tenant4" };

            foreach (string tenant in tenants)
            {
                if (ContainerManager.ContainerExistsForTenant(tenant))
                {
                    ContainerManager.DeleteContainer(tenant);
                }

                ContainerManager.CreateContainer(tenant);

                using (Repository<GenericExtensibleEntity> repository = new Repository<GenericExtensibleEntity>(tenant, new GenericExtensibleEntityMapper(), null))
                {
                    // Each tenant gets 100 entities, all with Field set to "Value", so the query
                    // should match all of them.
                    for (int i = 0; i < 100; i++)
                    {
                        var entity = new GenericExtensibleEntity("MyEntity", Guid.NewGuid());
                        entity.SetFieldValue("Field", "Value");
                        repository.Insert(entity);
                    }
                }
            }

            CrossTenantSearch<GenericExtensibleEntity> xSearch = new CrossTenantSearch<GenericExtensibleEntity>();

            // The static Search method is passed as the per-tenant delegate. The expected 400
            // requires the results from all four tenants to be combined into one list.
            IList<GenericExtensibleEntity> aggregated = xSearch.Search(tenants, Search, "where e[\"Field\"]==\"Value\"");

            //Clean up
            foreach (string tenant in tenants)
            {
                // Cleanup runs before the assertion, so a failed count still removes the four
                // containers.
                ContainerManager.DeleteContainer(tenant);
            }

            Assert.AreEqual<int>(4 * 100, aggregated.Count);
        }

        /// <summary>
        /// Copies the results into a List inside the using block, so enumeration finishes before
        /// the repository is disposed.
        /// </summary>
        private static List<GenericExtensibleEntity> Search(string tenantId, string query)
        {
            using (Repository<GenericExtensibleEntity> repository = new Repository<GenericExtensibleEntity>(tenantId, new GenericExtensibleEntityMapper(), null))
            {
                return new List<GenericExtensibleEntity>(repository.Search(query));
            }
        }

        [TestMethod()]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void ShouldFailWhenAttemptingXTenantSearchWithMoreThan64Tenant()
        {
            // The entries are null and the delegate passed below is null, so
            // ArgumentOutOfRangeException has to come from the array length alone, before any
            // tenant is searched.
            string[] tenantIds = new string[100];
            CrossTenantSearch<GenericExtensibleEntity> xSearch = new CrossTenantSearch<GenericExtensibleEntity>();
            xSearch.Search(tenantIds, null, "query");
        }
    }
}
