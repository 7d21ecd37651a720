using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace NextWay.ExternalIntegration.TSystemsIntegration
{
    [ServiceContract]
    public interface TAOWebService
    {
        /// <summary>Answers a session token, or text starting with "ERROR:" when the login is refused.</summary>
        [OperationContract]
        string login(string user, string password);

        [OperationContract]
        string doOperationTAO(string request, string ssoToken);
    }

    public class TAOWebServiceClient : ClientBase<TAOWebService>, TAOWebService, IDisposable
    {
        public TAOWebServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public string login(string user, string password)
        {
            return Channel.login(user, password);
        }

        public string doOperationTAO(string request, string ssoToken)
        {
            return Channel.doOperationTAO(request, ssoToken);
        }

        // Closing a faulted channel throws over the error that faulted it, so it is aborted.
        void IDisposable.Dispose()
        {
            if (State == CommunicationState.Faulted)
            {
                Abort();
            }
            else
            {
                Close();
            }
        }
    }
}
