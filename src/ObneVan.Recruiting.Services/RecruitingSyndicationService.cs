/*
 * Builds a syndication feed of a tenant's open positions from RecruitingPoxService, with one item
 * per position, and picks the formatter from the query string.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using ObneVan.Recruiting.Syndication.Contract;

namespace ObneVan.Recruiting.Services
{
    public class RecruitingSyndicationService : IRecruitingSyndicationService
    {
        /// <summary>
        /// The open positions as an Atom 1.0 feed, or RSS 2.0 when the query string says format=rss
        /// </summary>
        public SyndicationFeedFormatter GetOpenPositions(string tenantName)
        {
            List<SyndicationItem> items = new List<SyndicationItem>();
            foreach (Position position in new RecruitingPoxService().GetOpenPositions(tenantName))
            {
                // Each item takes its title from JobTitle, its text from Description and its id
                // from RefCode. It has no link, and the current time is its update time.
                items.Add(new SyndicationItem(position.JobTitle, position.Description, null, position.RefCode, DateTimeOffset.Now));
            }
            SyndicationFeed feed = new SyndicationFeed(tenantName + " open positions", null, null, tenantName, DateTimeOffset.Now, items);

            WebOperationContext context = WebOperationContext.Current;
            // Outside a web operation the context is null, and Atom is used. The comparison is
            // exact, so format=RSS also gives Atom.
            if (context != null && context.IncomingRequest.UriTemplateMatch.QueryParameters["format"] == "rss")
            {
                return new Rss20FeedFormatter(feed);
            }
            return new Atom10FeedFormatter(feed);
        }
    }
}
