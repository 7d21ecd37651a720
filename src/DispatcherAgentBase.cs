/*
 * Base for agents that send one outbox item to a set of recipients and answer with delivery
 * reports. Subclasses implement SendItem and add each report through the two helpers, which append
 * to a list the caller owns.
 */
using System.Collections.Generic;
using Fenlalio.CommonLibrary.Entities.Communications;

namespace Fenlalio.Communication.Library.DispatcherAgent
{
    public abstract class DispatcherAgentBase
    {
        public abstract IEnumerable<DeliveryReport> SendItem(OutboxItem item, IEnumerable<CommunicationAddress> targetRecipients, bool isAsyncCall);

        /// <summary>
        /// AcknowledgeType stays null on a failure report.
        /// </summary>
        protected void AddErrorsToDeliveryReportList(List<DeliveryReport> reports, CommunicationAddress recipient, string errorMessage)
        {
            reports.Add(new DeliveryReport { Recipient = recipient, IsSuccessful = false, ErrorMessage = errorMessage });
        }

        /// <summary>
        /// ErrorMessage stays null on a success report.
        /// </summary>
        protected void AddSuccessToDeliveryReportList(List<DeliveryReport> reports, CommunicationAddress recipient, AcknowledgeTypeEnum acknowledgeType)
        {
            reports.Add(new DeliveryReport { Recipient = recipient, IsSuccessful = true, AcknowledgeType = acknowledgeType });
        }
    }
}
