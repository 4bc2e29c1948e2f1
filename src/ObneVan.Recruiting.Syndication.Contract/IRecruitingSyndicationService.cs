/*
 * Exposes a tenant's open positions as a syndication feed, fetched by HTTP GET at
 * /{tenantName}/openPositions.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.ServiceModel.Syndication;



namespace ObneVan.Recruiting.Syndication.Contract
{
    /// <summary>
    /// These known-type entries let the abstract formatter return value be serialized as either an
    /// Atom 1.0 or an RSS 2.0 feed.
    /// </summary>
    [ServiceKnownType(typeof(Atom10FeedFormatter))]
    [ServiceKnownType(typeof(Rss20FeedFormatter))]
    [ServiceContract]
    public interface IRecruitingSyndicationService
    {
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "/{tenantName}/openPositions",BodyStyle=System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        SyndicationFeedFormatter GetOpenPositions(string tenantName);
    }

}
