/*
 * Plain data passed between a dispatcher and its agents: an outbox item whose content is an XML
 * string, recipient addresses, and one delivery report per recipient, which the agent base marks
 * either successful with an acknowledge type or failed with an error message.
 */
namespace Fenlalio.CommonLibrary.Entities.Communications
{
    public class OutboxItem
    {
    }

    public class OutboxItemGenerated : OutboxItem
    {
        /// <summary>The item's content as XML.</summary>
        public string ContentData { get; set; }
    }

    public class CommunicationAddress
    {
        public string Address { get; set; }
    }

    public enum AcknowledgeTypeEnum
    {
        FutureKnownDelivery
    }

    public class DeliveryReport
    {
        public CommunicationAddress Recipient { get; set; }
        public bool IsSuccessful { get; set; }
        /// <summary>Set on successful reports only.</summary>
        public AcknowledgeTypeEnum? AcknowledgeType { get; set; }
        public string ErrorMessage { get; set; }
    }
}
