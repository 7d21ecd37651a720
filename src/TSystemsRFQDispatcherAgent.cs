/*
 * Sends an outbox item as a request for quotation to a remote SOAP service and returns delivery
 * reports describing the outcome. SendItem reads the item's XML content data and loads the
 * company's stored service settings. It then logs in to get a token and hands over to
 * CallIntegration, which builds, serializes and sends the request and parses the reply. The fields
 * reports, targetRecipient and agentParameters are set by SendItem and read by the later helpers,
 * so those helpers need SendItem to run first. A success report is added only when both the
 * service result and the nested confirmation result equal "OK".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml;
using Fenlalio.Communication.Library.DispatcherAgent;
using Fenlalio.CommonLibrary.Entities.Communications;
using Fenlalio.CommonLibrary.Helpers;
using NextWay.Communication.Dispatcher.Client.ContentDataModels;
using NextWay.Entities.Marketplace.ExternalIntegration;
using NextWay.ExternalIntegration.TSystemsIntegration;
using NextWay.ExternalIntegration.TSystemsIntegration.Integrations;
using NextWay.ExternalIntegration.TSystemsIntegration.Models;

namespace Fenlalio.Communication.Library.TsystemsDispatcherAgent.Dispatchers
{
    public class TSystemsRFQDispatcherAgent : DispatcherAgentBase
    {
        #region Constants        

        public const string LOGIN_ERROR_MESSAGE_PATTERN = "TSystemsRFQDispatcherAgent : Error in login with user {0} from company {1}.";
        public const string MISSING_SERVICE_CONFIGURATION_MESSAGE_PATTERN = "TSystemsRFQDispatcherAgent : No settings found for TAOWebService from company {0}.";

        #endregion

        #region Properties

        /// <summary>
        /// Per-call state, overwritten at the start of each SendItem call and filled in by the
        /// private helpers.
        /// </summary>
        private List<DeliveryReport> reports;
        private CommunicationAddress targetRecipient;
        private TsystemsRFQDispatcherContentData agentParameters;

        #endregion

        #region Public methods

        public override IEnumerable<DeliveryReport> SendItem(OutboxItem item, IEnumerable<CommunicationAddress> targetRecipients, bool isAsyncCall)
        {
            reports = new List<DeliveryReport>();
            // Only the first recipient is reported on; an empty sequence leaves this null, and
            // null is passed on as is to the report helpers.
            targetRecipient = targetRecipients.FirstOrDefault();

            // The cast and the settings lookup run outside the try block, so an item that is not
            // an OutboxItemGenerated makes the exception reach the caller instead of becoming a
            // report.
            agentParameters = XmlHelper.DeserializeEntityFromXML<TsystemsRFQDispatcherContentData>(((OutboxItemGenerated)item).ContentData);
            
            ExternalIntegrationSettings taoWebServiceSettings = RetrieveTAOWebServiceCredentials(agentParameters.CompanyCode);
            if (taoWebServiceSettings != null)
            {
                // The binding is read from the named client binding configuration, while the
                // endpoint URL comes from the stored company settings.
                BasicHttpBinding TaoBinding = new BasicHttpBinding("TAOWebServiceSoapBinding");
                EndpointAddress epa = new EndpointAddress(taoWebServiceSettings.EndpointURL);

                try
                {
                    using (TAOWebServiceClient TaoService = new TAOWebServiceClient(TaoBinding, epa))
                    {
                        string LOGIN = taoWebServiceSettings.UserName;
                        string PASS = DecodePassword(taoWebServiceSettings.Password);

                        string ssoToken = TaoService.login(LOGIN, PASS);

                        // Login failure is signalled either by an empty token or by a reply text
                        // such as "ERROR: ..."; both cases give an error report naming the user
                        // and company.
                        if (!string.IsNullOrEmpty(ssoToken) && !ssoToken.StartsWith("ERROR:"))
                        {
                            CallIntegration(ssoToken, TaoService);

                        }
                        else
                        {
                            string errorMessage = string.Format(LOGIN_ERROR_MESSAGE_PATTERN, LOGIN, agentParameters.CompanyCode);
                            AddErrorsToDeliveryReportList(reports, targetRecipient, errorMessage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from login, the call or parsing the reply is logged and turned
                    // into an error report carrying its message, and SendItem still returns the
                    // list.
                    LogHelper.Instance.Error(ex);
                    AddErrorsToDeliveryReportList(reports, targetRecipient, ex.Message);
                }
            }
            else
            {
                string errorMessage = string.Format(MISSING_SERVICE_CONFIGURATION_MESSAGE_PATTERN, agentParameters.CompanyCode);
                AddErrorsToDeliveryReportList(reports, targetRecipient, errorMessage);
            }

            return reports;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The bytes go to Base64 and straight back, which yields the same bytes, so the result is
        /// the UTF-8 text of the stored bytes; null input returns null.
        /// </summary>
        private string DecodePassword(byte[] encodedPassword)
        {
            string decodedPassword = null;
            if (encodedPassword != null)
            {

                string encodedPasswordString = Convert.ToBase64String(encodedPassword);
                byte[] decodedBytePassword = Convert.FromBase64String(encodedPasswordString);
                decodedPassword = Encoding.UTF8.GetString(decodedBytePassword);
            }
            return decodedPassword;
        }

        /// <summary>
        /// Reads the fields set by SendItem. A null response adds no report, so the returned list
        /// can be empty.
        /// </summary>
        public virtual void CallIntegration(string ssoToken, TAOWebServiceClient service)
        {
            taoServiceResponse taoResponse = ExecuteIntegration(ssoToken, service);

            if (taoResponse != null)
            {
                if (taoResponse.resultCode.Equals("OK"))
                {
                    ProcessIntegrationResponse(taoResponse);
                }
                else
                {
                    // The error text joins code and message with a space, for example "KO Invalid
                    // request".
                    AddErrorsToDeliveryReportList(reports, targetRecipient, taoResponse.resultCode + " " + taoResponse.resultMessage);
                }
            }
        }




        /// <summary>
        /// Builds the request from the company code and request identifier taken from the item's
        /// content data, sends it as an XML string with the login token, and parses the reply.
        /// </summary>
        private taoServiceResponse ExecuteIntegration(string ssoToken, TAOWebServiceClient service)
        {
            taoServiceRequest request;
            taoServiceResponse response;
            string requestMsg;
            string responseMsg;
            //Build Request;
            TSystemsRequestForQuotationParameter taoParameters = new TSystemsRequestForQuotationParameter();

            taoParameters.CompanyCode = agentParameters.CompanyCode;
            taoParameters.RequestUniqueIdentifier = agentParameters.RequestUniqueIdentifier;
            
            TSystemsRequestForQuotation taoIntegration = new TSystemsRequestForQuotation(taoParameters);
            request = taoIntegration.CreateRequestMessage();

            // The request is UTF-8 with no XML declaration and indented output, and
            // NewLineHandling.None leaves line breaks in values unchanged.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = UTF8Encoding.UTF8;
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            settings.NewLineHandling = NewLineHandling.None;

            requestMsg = XmlHelper.SerializeEntityToXML(request, "http://dto.external.conecta.es", settings);

            responseMsg = service.doOperationTAO(requestMsg, ssoToken);

            response = XmlHelper.DeserializeEntityFromXML<taoServiceResponse>(responseMsg);

            return response;
        }

        private void ProcessIntegrationResponse(taoServiceResponse response)
        {
            if (response.data != null)
            {
                // The data payload is turned to text and parsed again as a separate XML document.
                ExternalServices xmlCA = XmlHelper.DeserializeEntityFromXML<ExternalServices>(response.data.ToString());
                // If any nested part is missing, no report is added for this item.
                if (xmlCA != null && xmlCA.ConfirmacionAdjudicacion != null && xmlCA.ConfirmacionAdjudicacion.ConfirmacionAdjudicacionResponse != null)
                {
                    // A non-OK result is reported as "TYPE:CODE - DESCRIPTION" from the returned
                    // error element.
                    if (!xmlCA.ConfirmacionAdjudicacion.ConfirmacionAdjudicacionResponse.Resultado.Equals("OK"))
                    {
                        tError error = xmlCA.ConfirmacionAdjudicacion.ConfirmacionAdjudicacionResponse.ERROR;
                        string errorMessage = string.Format("{0}:{1} - {2}", error.TYPE, error.CODE, error.DESCRIPTION);
                        AddErrorsToDeliveryReportList(reports, targetRecipient, errorMessage);
                    }
                    else
                    {
                        // Success is acknowledged as a future known delivery, not as a completed
                        // one.
                        AddSuccessToDeliveryReportList(reports, targetRecipient, AcknowledgeTypeEnum.FutureKnownDelivery);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up settings by company code, the fixed name "TAOWebService" and the TSystems type;
        /// a null result makes SendItem report missing configuration.
        /// </summary>
        private ExternalIntegrationSettings RetrieveTAOWebServiceCredentials(string companyCode)
        {
            ExternalIntegrationSettingsRepository repository = ExternalIntegrationSettings.Repository;
            ExternalIntegrationSettingsGetByCompanyCodeAndTypeQueryParameters queryParameters = new ExternalIntegrationSettingsGetByCompanyCodeAndTypeQueryParameters();
            queryParameters.CompanyCode = companyCode;
            queryParameters.Name = "TAOWebService";
            queryParameters.IntegrationType = IntegrationTypeEnum.TSystems;
            ExternalIntegrationSettings taoWebServiceSettings = repository.ExternalIntegrationSettingsGetByCompanyCodeAndType(queryParameters);
            return taoWebServiceSettings;
        }

        #endregion

    }
}
