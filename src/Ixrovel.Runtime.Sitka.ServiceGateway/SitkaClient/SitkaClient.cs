/*
 * Data contracts and the service contract for the Sitka SOAP service. An Entity carries a kind, an
 * id, a version and named property values. ISitkaSoapService creates, gets, updates, deletes and
 * queries within a Scope.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient
{
    [DataContract]
    public class Entity
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Kind { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public Dictionary<string, object> Properties { get; set; }
    }

    /// <summary>
    /// Addresses the containers of an authority, or the entities of a container, or one entity
    /// </summary>
    [DataContract]
    public class Scope
    {
        [DataMember]
        public string AuthorityId { get; set; }

        [DataMember]
        public string ContainerId { get; set; }

        [DataMember]
        public string EntityId { get; set; }
    }

    [ServiceContract]
    public interface ISitkaSoapService
    {
        /// <summary>
        /// Repository creates entities with a container-level scope, and ContainerManager creates
        /// containers with an authority-level one.
        /// </summary>
        [OperationContract]
        void Create(Scope scope, Entity entity);

        [OperationContract]
        Entity Get(Scope scope);

        [OperationContract]
        void Update(Scope scope, Entity entity);

        [OperationContract]
        void Delete(Scope scope);

        /// <summary>
        /// The query string is sent unchanged. Repository passes where-clauses such as where true.
        /// </summary>
        [OperationContract]
        Entity[] Query(Scope scope, string query);
    }
}
