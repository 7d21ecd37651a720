namespace NextWay.Communication.Dispatcher.Client.ContentDataModels
{
    /// <summary>
    /// What a TSystems RFQ outbox item carries: its ContentData is this class as XmlHelper serializes it.
    /// </summary>
    public class TsystemsRFQDispatcherContentData
    {
        public string CompanyCode { get; set; }
        public string RequestUniqueIdentifier { get; set; }
    }
}
