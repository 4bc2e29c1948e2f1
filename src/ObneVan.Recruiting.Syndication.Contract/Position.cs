using System.Runtime.Serialization;


namespace ObneVan.Recruiting.Syndication.Contract
{
    /// <summary>
    /// Data transfer object for open positions
    /// </summary>
    [DataContract]
    public class Position
    {
        /// <summary>
        /// Only DataMember-marked properties are serialized, so new properties need the attribute
        /// to appear.
        /// </summary>
        [DataMember]
        public string JobTitle { get; set; }

        [DataMember]
        public string RefCode { get; set; }

        [DataMember]
        public string Description { get; set; }

    }
}
