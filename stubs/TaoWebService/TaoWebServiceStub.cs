// Stand-in for the T-Systems TAO web service, which can't be had here: it logs in the one user it is
// started with and confirms the awards of the request identifiers it is started with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Serialization;
using Fenlalio.CommonLibrary.Helpers;
using NextWay.ExternalIntegration.TSystemsIntegration;
using NextWay.ExternalIntegration.TSystemsIntegration.Models;

namespace TaoWebService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TaoWebServiceStub : TAOWebService
    {
        private readonly string userName;
        private readonly string password;
        private readonly HashSet<string> requestIdentifiers;
        private readonly HashSet<string> tokens = new HashSet<string>();

        private TaoWebServiceStub(string userName, string password, IEnumerable<string> requestIdentifiers)
        {
            this.userName = userName;
            this.password = password;
            this.requestIdentifiers = new HashSet<string>(requestIdentifiers);
        }

        public static void Main(string[] args)
        {
            Start(args[0], args[1], args[2], args.Skip(3));
            Console.WriteLine(string.Format("Listening on {0}", args[0]));
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(string url, string userName, string password, IEnumerable<string> requestIdentifiers)
        {
            ServiceHost host = new ServiceHost(new TaoWebServiceStub(userName, password, requestIdentifiers), new Uri(url));
            host.AddServiceEndpoint(typeof(TAOWebService), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        public string login(string user, string password)
        {
            if (user != userName || password != this.password)
            {
                return "ERROR: wrong user or password";
            }
            string token = Guid.NewGuid().ToString();
            tokens.Add(token);
            return token;
        }

        public string doOperationTAO(string request, string ssoToken)
        {
            taoServiceResponse response = new taoServiceResponse { resultCode = "ERROR", resultMessage = "Unknown session token" };
            if (tokens.Contains(ssoToken))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(taoServiceRequest), "http://dto.external.conecta.es");
                taoServiceRequest serviceRequest = (taoServiceRequest)serializer.Deserialize(new StringReader(request));
                ExternalServices services = XmlHelper.DeserializeEntityFromXML<ExternalServices>(serviceRequest.data);
                ConfirmacionAdjudicacion confirmation = services.ConfirmacionAdjudicacion;
                confirmation.ConfirmacionAdjudicacionResponse = new ConfirmacionAdjudicacionResponse { Resultado = "OK" };
                if (!requestIdentifiers.Contains(confirmation.ConfirmacionAdjudicacionRequest.RequestUniqueIdentifier))
                {
                    confirmation.ConfirmacionAdjudicacionResponse = new ConfirmacionAdjudicacionResponse { Resultado = "KO", ERROR = new tError { TYPE = "E", CODE = "101", DESCRIPTION = "Not found" } };
                }
                response = new taoServiceResponse { resultCode = "OK", data = XmlHelper.SerializeEntityToXML(services, null, null) };
            }
            return XmlHelper.SerializeEntityToXML(response, null, null);
        }
    }
}
