// Stand-in for the remote configuration service, an application server over its own database
// that is not available here. It hosts ServiceReference.IConfigWcfService and computes each answer
// from the call's arguments and its own state in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ConfigService.ServiceReference;

namespace ConfigServer
{
    /// <summary>
    /// Starts the stand-in service on the port given as first argument (8090 by default).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            var host = Open(port);
            Console.WriteLine(host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens a host of the service at net.tcp://localhost:{port}/ConfigService.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(StubConfigService), new Uri("net.tcp://localhost:" + port + "/ConfigService"));
            host.AddServiceEndpoint(typeof(IConfigWcfService), new NetTcpBinding(SecurityMode.None), "");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }
    }

    /// <summary>
    /// One instance per session, holding the logged-in user and the company. The providers'
    /// records are shared by every session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class StubConfigService : IConfigWcfService
    {
        private static readonly Dictionary<string, List<object>> Providers = new Dictionary<string, List<object>>();
        private object user;
        private object company;

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario requerido";
                return 1;
            }
            user = pDataIN[0];
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], user, company };
            pStError = "";
            return 0;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(p => (object)("Programas/" + p + ".exe " + pStParams)).ToArray();
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("Programa requerido");
            }
            Console.WriteLine("Salida de " + pStCodProg + " por " + user);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Append(ProviderName, Delta);
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Append(ProviderName, CommandText);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            var records = Records(ProviderName);
            var read = Count < 0 ? records : records.Take(Count).ToList();
            RecsOut = read.Count;
            return string.Join("\n", read);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Records(ProviderName)[Convert.ToInt32(Row)];
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Records(ProviderName).Count;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            lock (Providers)
            {
                return string.Join(",", Providers.Keys);
            }
        }

        /// <summary>
        /// Adds a record to the provider, creating it, and returns the provider's record count.
        /// </summary>
        private static int Append(string provider, object record)
        {
            lock (Providers)
            {
                List<object> records;
                if (!Providers.TryGetValue(provider, out records))
                {
                    Providers[provider] = records = new List<object>();
                }
                records.Add(record);
                return records.Count;
            }
        }

        /// <summary>
        /// Copy of the provider's records; a provider without records is a fault.
        /// </summary>
        private static List<object> Records(string provider)
        {
            lock (Providers)
            {
                List<object> records;
                if (!Providers.TryGetValue(provider, out records) || records.Count == 0)
                {
                    throw new FaultException("Proveedor desconocido: " + provider);
                }
                return records.ToList();
            }
        }
    }
}
