/*
 * COM-visible interface for the operations outside the Midas provider calls, which ConfigComClient
 * passes on to the WCF service. Object parameters carry variants that the class casts to object
 * arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace ConfigService
{
    [Guid("2AA2B9DD-7DDD-448D-9793-D4DD5E5AFFD2")]
    [ComVisible(true)]
    public interface IConfigComClient
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
