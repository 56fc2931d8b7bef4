using System;
using ConfigService;

namespace Example
{
    /// <summary>
    /// Does a COM host's part: creates the client, connects it to the server args[0] (host:port)
    /// and service args[1], logs in as args[2] and runs the statement args[3].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var client = new ConfigComClient();
            client.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            int result = client.ProgramLogin(new object[] { args[2] }, out dataOut, out error);
            Console.WriteLine("Login: " + result + " " + error);
            Console.WriteLine("Fecha del servidor: " + client.BuscarFechaServidor());

            result = client.EjecutarSQL(new object[] { args[3] }, out dataOut, out error);
            Console.WriteLine("SQL: " + result + " " + string.Join(" | ", (object[])dataOut ?? new object[0]) + " " + error);
            client.Dispose();
        }
    }
}
