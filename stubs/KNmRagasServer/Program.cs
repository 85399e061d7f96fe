// Stand-in for the Kactus application server: hosts IKNmRagasWCF over net.tcp at the address given
// as the first argument, or net.tcp://localhost:8523/KNmRagas, until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KNmRagasBD.ServiceReference;

namespace KNmRagasServer
{
    public static class Program
    {
        public static ServiceHost Start(string address)
        {
            var host = new ServiceHost(typeof(KNmRagasService));
            ObjectArrayKnownType.Apply(host.AddServiceEndpoint(typeof(IKNmRagasWCF), new NetTcpBinding(SecurityMode.Transport), address));
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "net.tcp://localhost:8523/KNmRagas");
            Console.WriteLine("KNmRagasServer listening");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
