/*
 * A WCF data contract that carries tenant details to IProvisioningUC.DoProvisioning. Each property
 * only reads or writes its private backing field, with no validation, so empty or null values pass
 * through unchanged. The serializer matches members by property name, so renaming a property
 * changes the wire format for every client.
 */
namespace ObneVan.Portfolio.Contract {
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ProvisioningRequest {
        
        /// <summary>
        /// Under DataContractSerializer these fields are not serialized themselves; the DataMember
        /// properties that wrap them are.
        /// </summary>
        private string tenantNameField;
        
        private string tenantAliasField;
        
        /// <summary>
        /// Plain int with no range check here; if the element is missing on deserialization, it
        /// stays 0.
        /// </summary>
        private int domainModelField;
        
        private string adminPasswordField;
        
        private string silverLightAccountIdField;
        
        private string silverLightAccountKeyField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantName {
            get {
                return this.tenantNameField;
            }
            set {
                this.tenantNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantAlias {
            get {
                return this.tenantAliasField;
            }
            set {
                this.tenantAliasField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DomainModel {
            get {
                return this.domainModelField;
            }
            set {
                this.domainModelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdminPassword {
            get {
                return this.adminPasswordField;
            }
            set {
                this.adminPasswordField = value;
            }
        }
        
        /// <summary>
        /// IsRequired=false lets a message without this element deserialize and leaves the field
        /// null; members without the setting get the same default.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public string SilverLightAccountId {
            get {
                return this.silverLightAccountIdField;
            }
            set {
                this.silverLightAccountIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public string SilverLightAccountKey {
            get {
                return this.silverLightAccountKeyField;
            }
            set {
                this.silverLightAccountKeyField = value;
            }
        }
    }
}
