/*
 * Exposes a tenant's open positions as a plain XML list of Position records over HTTP GET.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;


namespace ObneVan.Recruiting.Syndication.Contract
{
    [ServiceContract]
    public interface IRecruitingPoxService
    {
        /// <summary>
        /// The {tenantName} URI segment fills the tenantName argument.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "/{tenantName}/openPositions", ResponseFormat = WebMessageFormat.Xml)]
        List<Position> GetOpenPositions(string tenantName);
    }
}
