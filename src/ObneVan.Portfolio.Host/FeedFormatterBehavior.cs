/*
 * Wraps each operation's default webHttp reply formatter in one that writes feed results itself.
 * Requests still deserialize through the default formatter. Only a SyndicationFeedFormatter reply
 * is turned into a message whose body the feed writes as XML, and every other reply is passed
 * through unchanged.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using System.Xml;

namespace ObneVan.Portfolio.Host
{
    /// <summary>
    /// Writes a SyndicationFeedFormatter reply with the formatter's own WriteTo, since Mono's webHttp formatter
    /// ignores the contract's ServiceKnownType; other replies go to the default formatter
    /// </summary>
    public class FeedFormatterBehavior : WebHttpBehavior
    {
        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            // base supplies the webHttp formatter that every request and every non-feed reply
            // still go through.
            return new FeedReplyFormatter(base.GetReplyDispatchFormatter(operationDescription, endpoint));
        }

        private class FeedReplyFormatter : IDispatchMessageFormatter
        {
            private IDispatchMessageFormatter defaultFormatter;

            public FeedReplyFormatter(IDispatchMessageFormatter defaultFormatter)
            {
                this.defaultFormatter = defaultFormatter;
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                this.defaultFormatter.DeserializeRequest(message, parameters);
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                SyndicationFeedFormatter feed = result as SyndicationFeedFormatter;
                if (feed == null)
                {
                    return this.defaultFormatter.SerializeReply(messageVersion, parameters, result);
                }
                // The body writer holds the feed and writes its XML only when the message body is
                // written.
                Message message = Message.CreateMessage(messageVersion, null, new FeedBodyWriter(feed));
                // Marking the body format as Xml makes the webHttp encoder write the body as XML.
                message.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Xml));
                return message;
            }
        }

        private class FeedBodyWriter : BodyWriter
        {
            private SyndicationFeedFormatter feed;

            public FeedBodyWriter(SyndicationFeedFormatter feed)
                : base(true)
            {
                this.feed = feed;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                this.feed.WriteTo(writer);
            }
        }
    }
}
