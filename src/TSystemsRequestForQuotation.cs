/*
 * Wraps a company code and a request identifier into the XML envelope that a TAO call carries.
 * CreateRequestMessage nests them in ExternalServices and puts the serialized text in
 * taoServiceRequest.data.
 */
using System.Xml;
using Fenlalio.CommonLibrary.Helpers;
using NextWay.ExternalIntegration.TSystemsIntegration.Models;

namespace NextWay.ExternalIntegration.TSystemsIntegration.Integrations
{
    /// <summary>
    /// Builds the TAO request that asks the award confirmation of a company's request for quotation.
    /// </summary>
    public class TSystemsRequestForQuotation
    {
        /// <summary>
        /// Kept by reference, so changes made to the parameter object before CreateRequestMessage
        /// is called appear in the message.
        /// </summary>
        private readonly TSystemsRequestForQuotationParameter parameters;

        public TSystemsRequestForQuotation(TSystemsRequestForQuotationParameter parameters)
        {
            this.parameters = parameters;
        }

        public taoServiceRequest CreateRequestMessage()
        {
            ConfirmacionAdjudicacionRequest confirmationRequest = new ConfirmacionAdjudicacionRequest { CompanyCode = parameters.CompanyCode, RequestUniqueIdentifier = parameters.RequestUniqueIdentifier };
            // The response part is left null, and XmlSerializer omits null members, so the request
            // carries no response element.
            ExternalServices services = new ExternalServices { ConfirmacionAdjudicacion = new ConfirmacionAdjudicacion { ConfirmacionAdjudicacionRequest = confirmationRequest } };
            // Without OmitXmlDeclaration the data string would begin with an XML declaration, as
            // XmlHelper's output does with default settings.
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            return new taoServiceRequest { data = XmlHelper.SerializeEntityToXML(services, null, settings) };
        }
    }
}
