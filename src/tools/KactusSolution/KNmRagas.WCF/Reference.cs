/*
 * Declares the WCF service contract behind the COM wrapper's channel, with one operation for each
 * wrapper call and its own request and reply action. Array parameters are typed object[] here but
 * object on the COM side, which is why the wrapper casts or wraps its arguments before each call.
 * Out and ref parameters come back in the reply message. A channel for this contract carries a
 * session, so the wrapper recovers from failures by building a new channel and logging in again.
 */
namespace KNmRagasBD.ServiceReference {
    
    
    /// <summary>
    /// Generated proxy contract. ConfigurationName selects the matching endpoint entry in the
    /// client configuration, and SessionMode.Required rejects bindings that cannot carry a session.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmRagasWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IKNmRagasWCF {
        
        /// <summary>
        /// ServiceKnownType(object[]) lets the serializer accept arrays in parameters typed object,
        /// such as Delta and OwnerData.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmRagasWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Params is object[] here, and the wrapper always builds an array before calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmRagasWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmRagasWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        /// <summary>
        /// Takes no arguments, and the result is typed object.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmRagasWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AS_GetParams", ReplyAction="http://kactus/IKNmRagasWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmRagasWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AS_Execute", ReplyAction="http://kactus/IKNmRagasWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// Returns the status that the wrapper's InicializaServer checks. A status of 1 makes it
        /// throw with the text from pStError.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/ProgramLogin", ReplyAction="http://kactus/IKNmRagasWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/Generic", ReplyAction="http://kactus/IKNmRagasWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// Returns a DateTime that the wrapper passes to COM unchanged.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmRagasWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmRagasWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// The output array arrives in the reply, and the wrapper returns it to COM typed as
        /// object.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmRagasWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/GenerarRMT", ReplyAction="http://kactus/IKNmRagasWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmRagasWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// The wrapper retries this operation after rebuilding the channel. pDataOUT and pStError
        /// arrive in the reply.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRagasWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmRagasWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
