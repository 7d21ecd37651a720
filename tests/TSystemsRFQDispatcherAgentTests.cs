/*
 * Runs the RFQ dispatcher agent end to end against the TAO stub hosted in the test process. Send
 * builds an outbox item the way the example program does. It checks that exactly one report comes
 * back, for the very recipient object passed in. SendToStub wraps Send in a freshly started host
 * and folds the report into one string. The assertions expect the settings file's C001 entry to
 * point at the stub's URL with user tao and password secret, and expect the file to have no C999
 * entry.
 */
using System.Linq;
using System.ServiceModel;
using Fenlalio.CommonLibrary.Entities.Communications;
using Fenlalio.CommonLibrary.Helpers;
using Fenlalio.Communication.Library.TsystemsDispatcherAgent.Dispatchers;
using NextWay.Communication.Dispatcher.Client.ContentDataModels;
using NextWay.ExternalIntegration.TSystemsIntegration;
using TaoWebService;
using Xunit;

namespace TsystemsDispatcherAgent.Tests
{
    // One class, so that no two tests start the TAO stand-in on the shipped settings' port at once.
    public class TSystemsRFQDispatcherAgentTests
    {
        private static readonly CommunicationAddress Recipient = new CommunicationAddress { Address = "buyer@example.com" };

        private static DeliveryReport Send(string companyCode, string requestUniqueIdentifier, TSystemsRFQDispatcherAgent agent)
        {
            TsystemsRFQDispatcherContentData contentData = new TsystemsRFQDispatcherContentData { CompanyCode = companyCode, RequestUniqueIdentifier = requestUniqueIdentifier };
            OutboxItemGenerated item = new OutboxItemGenerated { ContentData = XmlHelper.SerializeEntityToXML(contentData, null, null) };
            DeliveryReport report = Assert.Single(agent.SendItem(item, new[] { Recipient }, false));
            Assert.Same(Recipient, report.Recipient);
            return report;
        }

        private static string SendToStub(string password, string requestUniqueIdentifier, TSystemsRFQDispatcherAgent agent)
        {
            // Disposing the host closes it and frees the port before the next call starts another
            // host.
            using (ServiceHost host = TaoWebServiceStub.Start("http://localhost:8731/TAOWebService", "tao", password, new[] { "RFQ-1" }))
            {
                DeliveryReport report = Send("C001", requestUniqueIdentifier, agent);
                // A success yields the acknowledge type's name and a failure its error message, so
                // one equality check covers both outcomes.
                return report.IsSuccessful ? report.AcknowledgeType.ToString() : report.ErrorMessage;
            }
        }

        [Fact]
        public void ConfirmedAwardIsAFutureKnownDelivery()
        {
            Assert.Equal("FutureKnownDelivery", SendToStub("secret", "RFQ-1", new TSystemsRFQDispatcherAgent()));
        }

        [Fact]
        public void FailuresAtTheServiceAreReported()
        {
            // RFQ-9 is not in the stub's list, so the stub answers Resultado KO with TYPE E, CODE
            // 101 and DESCRIPTION Not found. The test expects these joined as TYPE:CODE -
            // DESCRIPTION.
            Assert.Equal("E:101 - Not found", SendToStub("secret", "RFQ-9", new TSystemsRFQDispatcherAgent()));
            Assert.Equal(string.Format(TSystemsRFQDispatcherAgent.LOGIN_ERROR_MESSAGE_PATTERN, "tao", "C001"), SendToStub("other", "RFQ-1", new TSystemsRFQDispatcherAgent()));
            // The stub answers resultCode ERROR with resultMessage Unknown session token, which
            // the test expects joined by one space.
            Assert.Equal("ERROR Unknown session token", SendToStub("secret", "RFQ-1", new UnknownTokenAgent()));
        }

        [Fact]
        public void CompanyWithoutSettingsIsReported()
        {
            // No host is started, and the lookup of C999 finds no settings.
            DeliveryReport report = Send("C999", "RFQ-1", new TSystemsRFQDispatcherAgent());
            Assert.Equal(string.Format(TSystemsRFQDispatcherAgent.MISSING_SERVICE_CONFIGURATION_MESSAGE_PATTERN, "C999"), report.ErrorMessage);
        }

        [Fact]
        public void UnreachableServiceIsReportedWithoutThrowing()
        {
            // No host runs here, so the call to the configured endpoint fails. The test only
            // requires a failed report with a message, and that SendItem does not throw.
            DeliveryReport report = Send("C001", "RFQ-1", new TSystemsRFQDispatcherAgent());
            Assert.False(report.IsSuccessful);
            Assert.NotEmpty(report.ErrorMessage);
        }

        // Calls the service with a token it never gave, as after an expired session.
        private class UnknownTokenAgent : TSystemsRFQDispatcherAgent
        {
            /// <summary>
            /// Ignores the token the login produced and always passes one that the stub never
            /// issued.
            /// </summary>
            public override void CallIntegration(string ssoToken, TAOWebServiceClient service)
            {
                base.CallIntegration("expired", service);
            }
        }
    }
}
