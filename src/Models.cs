/*
 * Shapes of the TAO exchange as XmlSerializer writes them. A taoServiceRequest's data holds a
 * serialized ExternalServices, and the answer's data holds that same ExternalServices with
 * ConfirmacionAdjudicacionResponse filled in next to the original request. The stub sets
 * resultCode to ERROR for a session token it does not know. For an unknown request identifier it
 * sets Resultado to KO and fills in ERROR.
 */
namespace NextWay.ExternalIntegration.TSystemsIntegration.Models
{
    public class TSystemsRequestForQuotationParameter
    {
        public string CompanyCode { get; set; }
        public string RequestUniqueIdentifier { get; set; }
    }

    public class taoServiceRequest
    {
        public string data { get; set; }
    }

    public class taoServiceResponse
    {
        public string resultCode { get; set; }
        public string resultMessage { get; set; }
        public string data { get; set; }
    }

    public class ExternalServices
    {
        public ConfirmacionAdjudicacion ConfirmacionAdjudicacion { get; set; }
    }

    public class ConfirmacionAdjudicacion
    {
        public ConfirmacionAdjudicacionRequest ConfirmacionAdjudicacionRequest { get; set; }
        public ConfirmacionAdjudicacionResponse ConfirmacionAdjudicacionResponse { get; set; }
    }

    public class ConfirmacionAdjudicacionRequest
    {
        public string CompanyCode { get; set; }
        public string RequestUniqueIdentifier { get; set; }
    }

    public class ConfirmacionAdjudicacionResponse
    {
        /// <summary>"OK" when the award confirmation is accepted.</summary>
        public string Resultado { get; set; }
        public tError ERROR { get; set; }
    }

    public class tError
    {
        public string TYPE { get; set; }
        public string CODE { get; set; }
        public string DESCRIPTION { get; set; }
    }
}
