using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Creates a WCF channel of the contract T to the named service on the server
    /// (host:port), at net.tcp://{server}/{service} over NetTcpBinding without security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string server, string service)
        {
            var address = new EndpointAddress("net.tcp://" + server + "/" + service);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }

        /// <summary>
        /// Channel to the service, opened on its first call.
        /// </summary>
        public T Channel { get; private set; }
    }
}
