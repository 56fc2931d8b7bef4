using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates a WCF channel of the contract T to the service named valueB on the server valueA
    /// (host:port), at net.tcp://{valueA}/{valueB} over NetTcpBinding without security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            var address = new EndpointAddress("net.tcp://" + valueA + "/" + valueB);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        /// <summary>
        /// Channel to the service, opened on its first call.
        /// </summary>
        public T Channel { get; private set; }
    }
}
