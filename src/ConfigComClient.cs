/*
 * Exposes a WCF session channel to COM clients as a Midas app server with extra operations, and
 * turns the service's exceptions into COMException. Set_Appserver builds the channel from a host
 * and a service name, and ProgramLogin logs in. Both inputs are kept in fields so InicializaServer
 * can rebuild the channel and log in again without the caller. When the connection is lost,
 * several operations reconnect through InicializaServer and retry once, while the others only wrap
 * the error. Incoming COM variants are reshaped into object arrays, and DBNull becomes a
 * one-element array. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace ConfigService
{
    /// <summary>
    /// AutoDual builds a class interface from every public member, so COM clients reach both the
    /// Midas.IAppServer AS_ methods and the IConfigComClient methods through this class, found by
    /// the ProgId or the Guid.
    /// </summary>
    [Guid("5E3651F5-7604-43B2-9887-350841E983A8")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGnLcfgsBD.KGnLcfgs")]
    public class ConfigComClient : IConfigComClient,Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Session channel to the service. It is null until Set_Appserver runs, so an earlier call
        /// raises NullReferenceException inside the try and leaves through the general handler as a
        /// COMException.
        /// </summary>
        private ServiceReference.IConfigWcfService com;
        /// <summary>
        /// Input of the most recent ProgramLogin call, which InicializaServer sends again after
        /// rebuilding the channel.
        /// </summary>
        private Object g_data_in = null;
        /// <summary>
        /// Output of the replayed login. It is written by InicializaServer but not read in this
        /// class.
        /// </summary>
        private Object g_data_out = null;
        /// <summary>
        /// Error text of the replayed login, which becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror = null;
        /// <summary>
        /// Address and service name from the last Set_Appserver, which InicializaServer reuses to
        /// rebuild the channel.
        /// </summary>
        private string g_server = null;
        private string g_service = null;
        
        /// <summary>
        /// Fixed inactivity text appended to exception type names for timeouts and some
        /// communication errors. AS_ApplyUpdates and the provider calls join them with no
        /// separator, while the later operations put two spaces between them.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Does nothing, so the channel stays null until Set_Appserver is called.
        /// </summary>
        public ConfigComClient()
        {
          
        }
        
        /**
         *Método que se encarga de inicializar el servidor de Kactus.
         */
        private void InicializaServer()
        {
            // Set_Appserver aborts the broken channel and opens a new one from the stored values.
            // Set_Appserver and ProgramLogin must both have run before, or the stored values are
            // still null.
            Set_Appserver(g_server, g_service);
            // Only a result of 1 counts as failure. ProgramLogin returns 0 on communication or
            // timeout errors, so those do not throw here, and the caller's retry then runs on the
            // new channel.
            int resultado = ProgramLogin(g_data_in,out g_data_out, out g_Txterror);
            if (resultado == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Retries once after a reconnect on connection loss. A timeout also reconnects, but the
        /// delta is not sent again, because the server may already have applied it. An exception
        /// thrown by the retry inside a catch block is not caught by the later handlers, so it
        /// reaches the caller unwrapped.
        /// </summary>
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {

            try
            {

                // A null result is mapped to DBNull.Value here and on the retry path.
                Object pResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (pResult == null)
                { return System.DBNull.Value; }
                return pResult;

            }
            catch (FaultException fe)
            {
                // Service faults keep only their message, with no type name.
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();

                Object pResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (pResult == null)
                { return System.DBNull.Value; }
                return pResult;

            }
            catch (TimeoutException te)
            {

                // After the reconnect, the message is the exception's full type name joined
                // directly to the inactivity text.
                InicializaServer();

                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            Object[] pParams;

            // A null command text is sent as an empty string.
            if (CommandText == null)
            { CommandText = ""; }

            // DBNull is turned into an empty string, so the next step wraps it as [""].
            if (Params is System.DBNull)
            { Params = ""; }            

            // An array is sent as it is, and any other value is wrapped. For example, {1, "a"}
            // stays two elements, 5 becomes [5] and null becomes [null].
            if (Params is Object[] && !(Params is System.DBNull))
            {
                pParams = ((Object[])Params);
            }
            else
            {
                pParams = new Object[1];
                pParams[0] = Params;
            }

            try
            {

                // The service may update pParams by reference, but the next line sets the caller's
                // Params to an empty string whatever came back.
                Object pResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return pResult;
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException)
            {

                InicializaServer();

                Object pResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return pResult;
            }
            catch (TimeoutException)
            {

                // Unlike AS_ApplyUpdates, a timeout here reconnects and sends the same request
                // again with the same pParams.
                InicializaServer();

                Object pResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParams, ref OwnerData);
                Params = "";
                return pResult;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public Object AS_DataRequest(string ProviderName, Object Data)
        {
            Object[] pData;

            // Any value that is not DBNull must be an object[]. The cast sits before the try, so
            // another type throws InvalidCastException to the caller unwrapped. A null value
            // passes the check and is sent as a null array.
            if (!(Data is System.DBNull))
            {
                pData = (Object[])Data;
            }
            else
            {
                // DBNull is sent as [""].
                pData = new Object[1];
                pData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pData);

            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Connection loss reconnects and retries once. An exception from the retry reaches
                // the caller unwrapped.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pData);
            }
            catch (TimeoutException te)
            {

                // A timeout does not reconnect, and the current channel is kept.
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();

            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // This follows the same pattern as AS_DataRequest: reconnect and retry on
                // connection loss, no reconnect on timeout.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException te)
            {

                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and retry once, as in AS_DataRequest.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException te)
            {

                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Reconnect and retry once, as in AS_DataRequest.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException te)
            {

                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // AS_Execute never reconnects. A communication error only passes its own message
                // to the caller.
                throw new System.Runtime.InteropServices.COMException(ce.Message);
            }
            catch (TimeoutException te)
            {

                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The server (host:port) and the service name are stored before the channel is created,
        /// so a later reconnect can rebuild the channel from them. A previous channel is aborted
        /// before it is replaced.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_server = valueA;
            g_service = valueB;
            if (com != null)
            { ((IClientChannel)com).Abort(); }
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IConfigWcfService>(valueA, valueB).Channel;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so even a failed login
                // replaces what later reconnects send again.
                g_data_in = p_data_in;
                // A value that is not an array throws InvalidCastException here. The general
                // handler wraps it with the message only and no type name.
                var param = (Object[])p_data_in;

                Object[] pDataOut;
                var result = com.ProgramLogin(param, out pDataOut, out p_txtError);

                p_data_out = pDataOut;

                return result;
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // Communication and timeout failures do not throw. They return 0, with p_data_out
                // set to a boxed 0 and the exception message as the error text.
                p_data_out = 0;
                p_txtError=ce.Message;
                return 0;
            }
            catch (TimeoutException te)
            {
                p_data_out = 0;
                p_txtError=te.Message;
                return 0;

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] pData;

            // DBNull is sent as [""]. Any other value is cast outside the try, so a value that is
            // not an array throws InvalidCastException unwrapped.
            if (pDataIN is System.DBNull)
            {
                pData = new Object[1];
                pData[0] = "";
            }
            else
            {
                pData = (Object[])pDataIN;
            }

            try
            {
                Object[] pDataOut;
                var result = com.Generic(pData, out pDataOut);
                pDataOUT = pDataOut;
                return result;
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {

                // Generic does not reconnect. Both connection loss and timeout report the type
                // name followed by the inactivity text.
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + Message);

            }
            catch (TimeoutException te)
            {

                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // For example, this gives "System.ServiceModel.CommunicationException", two
                // spaces, then the inactivity text.
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                Object[] pDataOut;
                // The cast is inside the try, so a value that is not an array ends up as a
                // COMException from the general handler.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
              // The cast is inside the try, so a value that is not an array is wrapped with its
              // type name by the general handler.
              return com.GenerarRMT((Object[])pDataIN);
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The cast is inside the try, so a value that is not an array is wrapped with its
                // type name by the general handler.
                com.AsignaEmpresa((Object[])pDataIN);
            }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new System.Runtime.InteropServices.COMException(ce.GetType().FullName + "  " + Message);

            }
            catch (TimeoutException te)
            {
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);

            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {

                Object[] pDataOut;
                var result = com.EjecutarSQL((Object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
               
                

                return result;
              }
            catch (FaultException fe)
            {
                throw new System.Runtime.InteropServices.COMException(fe.Message);
            }
            catch (CommunicationException)
            {
                // Like AS_ApplyUpdates, connection loss reconnects and sends the statement once
                // more. An exception from the retry reaches the caller unwrapped.
                InicializaServer();
                Object[] pDataOut;
                var result = com.EjecutarSQL((Object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return result;
            }
            catch (TimeoutException te)
            {
                // A timeout reconnects but does not send the statement again, and reports the
                // inactivity text instead.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(te.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel throws if closed, so it is aborted. A healthy one is
                // closed normally.
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else ((IClientChannel)com).Close();
            }
        }
    }
}
