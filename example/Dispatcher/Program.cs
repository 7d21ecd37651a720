// Does the dispatcher's part: hands one RFQ outbox item to the agent and prints its delivery reports.
using System;
using System.Linq;
using Fenlalio.CommonLibrary.Entities.Communications;
using Fenlalio.CommonLibrary.Helpers;
using Fenlalio.Communication.Library.TsystemsDispatcherAgent.Dispatchers;
using NextWay.Communication.Dispatcher.Client.ContentDataModels;

namespace Dispatcher
{
    public static class Program
    {
        /// <summary>
        /// args[0] is the company code, args[1] the request identifier, and every further argument
        /// is one recipient address; with fewer than two arguments this throws before anything is
        /// sent.
        /// </summary>
        public static void Main(string[] args)
        {
            TsystemsRFQDispatcherContentData contentData = new TsystemsRFQDispatcherContentData { CompanyCode = args[0], RequestUniqueIdentifier = args[1] };
            // The content is serialized the same way the tests build their items: no namespace and
            // default writer settings.
            OutboxItemGenerated item = new OutboxItemGenerated { ContentData = XmlHelper.SerializeEntityToXML(contentData, null, null) };
            foreach (DeliveryReport report in new TSystemsRFQDispatcherAgent().SendItem(item, args.Skip(2).Select(a => new CommunicationAddress { Address = a }), false))
            {
                // Prints one line per report: the acknowledge type for a success, or the error
                // message for a failure.
                Console.WriteLine(string.Format("{0}: {1}", report.Recipient.Address, report.IsSuccessful ? "delivered, " + report.AcknowledgeType : "failed, " + report.ErrorMessage));
            }
        }
    }
}
