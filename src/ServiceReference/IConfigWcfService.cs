namespace ConfigService.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKGnLcfgsWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IConfigWcfService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKGnLcfgsWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]

		object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
			out int ErrorCount,ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AS_GetRecords", ReplyAction="http://kactus/IKGnLcfgsWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]

        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, 
					int Options, string CommandText, ref object[] Params, 
					ref object OwnerData);

         
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AS_DataRequest", ReplyAction="http://kactus/IKGnLcfgsWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKGnLcfgsWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AS_GetParams", ReplyAction="http://kactus/IKGnLcfgsWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AS_RowRequest", ReplyAction="http://kactus/IKGnLcfgsWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AS_Execute", ReplyAction="http://kactus/IKGnLcfgsWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/ProgramLogin", ReplyAction="http://kactus/IKGnLcfgsWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/Generic", ReplyAction="http://kactus/IKGnLcfgsWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKGnLcfgsWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/ActualizarSalidas", ReplyAction="http://kactus/IKGnLcfgsWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKGnLcfgsWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/GenerarRMT", ReplyAction="http://kactus/IKGnLcfgsWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/AsignaEmpresa", ReplyAction="http://kactus/IKGnLcfgsWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKGnLcfgsWCF/EjecutarSQL", ReplyAction="http://kactus/IKGnLcfgsWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
