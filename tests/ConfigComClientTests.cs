using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ConfigService;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test hosts the stand-in service on its own port and creates the client as a COM host
    /// would, logged in as "ana".
    /// </summary>
    public class ConfigComClientTests : IDisposable
    {
        private const int Port = 8191;
        /// <summary>
        /// Not readonly because ReconnectReplaysLogin replaces it, so Dispose closes whichever host
        /// is current.
        /// </summary>
        private ServiceHost host = ConfigServer.Program.Open(Port);
        private readonly ConfigComClient client = new ConfigComClient();

        public ConfigComClientTests()
        {
            client.Set_Appserver("localhost:" + Port, "ConfigService");
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        }

        public void Dispose()
        {
            // The client is disposed while the host still runs; closing the host then frees port
            // 8191 for the next test.
            client.Dispose();
            host.Close();
        }

        [Fact]
        public void LoginAcceptsUserAndRejectsEmptyOne()
        {
            object dataOut;
            string error;
            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario requerido", error);
        }

        [Fact]
        public void ServerDate()
        {
            // The one-minute margin allows for call latency, since both sides read the same
            // machine clock.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void GenericEchoesAndSendsDBNullAsEmptyString()
        {
            object dataOut;
            Assert.Equal(2, client.Generic(new object[] { "a", 5 }, out dataOut));
            Assert.Equal(new object[] { "a", 5 }, (object[])dataOut);
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void EjecutarSQLAnswersWithUserAndCompany()
        {
            // The company is kept on the per-session instance that later serves EjecutarSQL.
            client.AsignaEmpresa(new object[] { "acme" });
            object dataOut;
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1", "ana", "acme" }, (object[])dataOut);
            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        [Fact]
        public void ProgramPathsAndOutputs()
        {
            object dataOut;
            // Each name becomes "Programas/" + name + ".exe " + params, for example "nomina" with
            // "-x" gives "Programas/nomina.exe -x".
            client.BuscarPathProgramaArreglo(new object[] { "nomina", "ventas" }, "-x", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "Programas/nomina.exe -x", "Programas/ventas.exe -x" }, (object[])dataOut);
            client.ActualizarSalidas("nomina");
            Assert.Equal("Programa requerido", Assert.Throws<COMException>(() => client.ActualizarSalidas("")).Message);
        }

        [Fact]
        public void GenerarRMTCounts()
        {
            Assert.Equal(3, client.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void ProviderWrittenAndRead()
        {
            object owner = null;
            object parameters = null;
            int errors;
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("clientes", "uno", 0, out errors, ref owner));
            client.AS_Execute("clientes", "dos", ref parameters, ref owner);
            // AS_Execute appends "dos" and returns the new record count, 2, through OwnerData.
            Assert.Equal(2, owner);
            Assert.Contains("clientes", ((string)client.AS_GetProviderNames()).Split(','));
            Assert.Equal(2, client.AS_GetParams("clientes", ref owner));

            int recsOut;
            parameters = DBNull.Value;
            // A Count of 1 takes only the first record; a negative Count would return all of them.
            Assert.Equal("uno", client.AS_GetRecords("clientes", 1, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
            // The row index is zero-based, so 1 selects "dos".
            Assert.Equal("dos", client.AS_RowRequest("clientes", 1, 0, ref owner));
            Assert.Equal("a,b", client.AS_DataRequest("clientes", new object[] { "a", "b" }));
            Assert.Equal("Proveedor desconocido: nadie", Assert.Throws<COMException>(() => client.AS_GetParams("nadie", ref owner)).Message);
        }

        [Fact]
        public async Task ApplyUpdatesTimeoutIsNotSentAgain()
        {
            // The stand-in's records stay locked past the client's timeout, so the delta is applied after the client gave up.
            var channel = (IContextChannel)typeof(ConfigComClient).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            // The 1-second timeout is shorter than the 2-second lock held below.
            channel.OperationTimeout = TimeSpan.FromSeconds(1);
            var providers = typeof(ConfigServer.StubConfigService).GetField("Providers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var held = new ManualResetEventSlim();
            // Holding the Providers lock blocks Append, and held signals that the lock is taken
            // before the call starts.
            var busy = Task.Run(() => { lock (providers) { held.Set(); Thread.Sleep(2000); } });
            held.Wait();

            object owner = null;
            int errors;
            Assert.Throws<COMException>(() => client.AS_ApplyUpdates("pedidos", "uno", 0, out errors, ref owner));
            await busy;
            // A count of 1 shows the delta was stored exactly once, even though the client's call
            // failed.
            Assert.Equal(1, client.AS_GetParams("pedidos", ref owner));
        }

        [Fact]
        public void ReconnectReplaysLogin()
        {
            object dataOut;
            string error;
            client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error);
            host.Close();
            // The new host creates fresh session instances, which have neither a user nor a
            // company.
            host = ConfigServer.Program.Open(Port);
            // Mono reports the dropped session as a timeout, after which the statement is not sent again.
            Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "select 2" }, out dataOut, out error));
            Assert.Equal(0, client.EjecutarSQL(new object[] { "select 3" }, out dataOut, out error));
            // "ana" comes back although the new session never saw this test log in, so the client
            // logged in again. The company is null because none was assigned.
            Assert.Equal(new object[] { "select 3", "ana", null }, (object[])dataOut);
        }

        [Fact]
        public void CallAfterDisposeFails()
        {
            // The test class's Dispose later disposes this client a second time.
            client.Dispose();
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }
    }
}
