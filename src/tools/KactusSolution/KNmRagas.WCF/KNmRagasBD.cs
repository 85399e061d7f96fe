/*
 * Exposes a COM object that passes most calls on to a WCF service channel and turns WCF errors
 * into COMException for the COM caller. Set_Appserver builds the channel from two strings and
 * keeps them. ProgramLogin keeps its input, so InicializaServer can later rebuild the channel and
 * log in again with the same values. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL retry once
 * after a communication failure or timeout, and AS_DataRequest, AS_GetProviderNames, AS_GetParams
 * and AS_RowRequest retry after communication failures only. The other methods report the failure
 * instead. Callers must call Set_Appserver first and then ProgramLogin, because the channel is
 * empty until then and the rebuild replays the saved login input.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmRagasBD.ServiceReference;

namespace KNmRagasBD
{
	/// <summary>
	/// Registered under this ProgId with an AutoDual class interface, so COM clients can create the
	/// object by name and call its public members either early bound or late bound.
	/// </summary>
	[ProgId("KNmRagasBD.KNmRagas")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
    [GuidAttribute("AD0DBA6F-7480-4B0B-8F72-D8F05451BB22")]
	[ComVisible(true)]
	public class KNmRagas : IKNmRagas, Midas.IAppServer, IDisposable
	{
        /// <summary>
        /// Client channel to the service. It is null until Set_Appserver runs, and each call to
        /// Set_Appserver replaces it, including the call made from InicializaServer. Dispose casts
        /// it to IClientChannel to shut it down.
        /// </summary>
        private IKNmRagasWCF com;
        /// <summary>
        /// Inactivity text that is appended after the exception type name when a timeout, or in
        /// some methods a communication failure, is reported without a retry.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// These receive the replayed login's output. g_Txterror becomes the COMException message
        /// when that login returns 1.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// The two values last passed to Set_Appserver, reused when InicializaServer rebuilds the
        /// channel.
        /// </summary>
        private String g_valueA;
        private String g_valueB;

        /// <summary>
        /// Creates no channel, so Set_Appserver must run before any service call.
        /// </summary>
        public KNmRagas()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the saved values and logs in again with the saved input, so a
        /// retried call runs on a fresh session. A login status of 1 becomes a COMException. A
        /// communication failure or timeout inside ProgramLogin returns 0 instead, so nothing is
        /// thrown here and the caller's retry still runs.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Passes an update delta on and maps a null result to DBNull.Value, so the COM caller
        /// receives a null variant. A communication failure or timeout leads to one rebuild and one
        /// retry.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Service faults are caught first because FaultException derives from
                // CommunicationException. If this clause moved below the next one, faults would
                // reconnect and retry instead of reaching the caller.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // The retry runs inside the catch block, so if it fails, its exception leaves the
                // method as it is. The later catch clauses of the same try do not wrap it.
                this.InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (System.TimeoutException ex)
            {
                this.InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any other exception reaches COM with the full type name joined directly to its
                // message, with no separator. A call made before Set_Appserver, when the channel
                // is null, ends up here as a NullReferenceException.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes COM inputs before passing them on. A null CommandText becomes empty, an
        /// object[] Params passes through unchanged, and any other value is wrapped in a
        /// one-element array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";

            // For example, a DBNull Params first becomes "", fails the object[] test and ends as
            // aParametros = { "" }. Params = 5 ends as { 5 }.
            if (Params is DBNull) Params = "";
            object[] aParametros = null;
            if (Params is object[] && Params is DBNull == false)
            {
                aParametros = (object[])Params;
            }
            else
            {
                aParametros = new object[1];
                aParametros[0] = Params;
            }
            try
            {
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParametros, ref OwnerData);
                // After the call the caller's Params is always reset to an empty string. Whatever
                // the service writes back into aParametros is not handed to the caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // One rebuild and one retry with the same normalized array. The timeout branch
                // below does the same.
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException ex)
            {
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A Data value that is not DBNull is cast straight to object[] before the try, so a
        /// non-array value raises InvalidCastException and not a COMException. A DBNull Data
        /// becomes { "" }.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] aParametros = null;
            if (Data is DBNull == false)
            {
                aParametros = (object[])Data;
            }
            else
            {
                aParametros = new object[1];
                aParametros[0] = "";
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, aParametros);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Only communication failures get a rebuild and a retry here. A timeout reports
                // the inactivity message.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, aParametros);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Passes the call on as it is. It retries once after a communication failure, and a
        /// timeout reports the inactivity message without a retry.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same failure handling as AS_GetProviderNames. OwnerData travels to the service and back
        /// by reference.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same failure handling as AS_GetProviderNames. Row goes to the service as a plain object.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A communication failure surfaces as a COMException with the plain
        /// message, just like a service fault.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Casts the input to object[], and a non-array value ends in the last catch as a
        /// COMException. The service status is returned as it is, and InicializaServer treats 1 as
        /// failure.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, even if the call fails, so a later rebuild replays the
                // latest login attempt.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int liSW = this.com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return liSW;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures and timeouts do not throw here. They return 0, set the
                // data to 0 and put the exception message in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// A DBNull input becomes { "" }. Any other input is cast to object[] before the try, so a
        /// non-array value raises InvalidCastException unwrapped.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] aPar;
            if (pDataIN is DBNull)
            {
                aPar = new object[1];
                aPar[0] = "";
            }
            else
                aPar = (object[])pDataIN;
            try
            {
                object[] pdataOut;
                int li = this.com.Generic(aPar, out pdataOut);
                pDataOUT = pdataOut;
                return li;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No retry. A communication failure and a timeout both report the type name
                // followed by the inactivity message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service date without a retry. Failures other than service faults carry the
        /// type name, two spaces and then a message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                DateTime ldtFecha = this.com.BuscarFechaServidor();
                return ldtFecha;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same no-retry handling as BuscarFechaServidor. The program code is passed on as it is.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Casts the program array inside the try, so a non-array input becomes a COMException in
        /// the last catch. The service's output array is returned as an object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,
                                             string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] aPar = (object[])pArrPrograma;
                object[] pdataOut;
                this.com.BuscarPathProgramaArreglo(aPar, pStParams, pStTipUsua, pStCodUsua, out pdataOut);
                pDataOUT = pdataOut;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's int result unchanged, with the same no-retry handling.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] aPar = (object[])pDataIN;
                int li_R = this.com.GenerarRMT(aPar);
                return li_R;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the cast array to the service. Nothing is returned, and failures are handled as in
        /// GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] aPar = (object[])pDataIN;
                this.com.AsignaEmpresa(aPar);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pStError comes straight from the service. A communication failure or timeout leads to
        /// one rebuild and one retry.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] aPar = (object[])pDataIN;
                object[] laDataOut;
                int li = this.com.EjecutarSQL(aPar, out laDataOut, out pStError);
                pDataOUT = laDataOut;
                return li;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                // The input is cast again because the try block's locals are out of scope in the
                // catch.
                object[] aPar = (object[])pDataIN;
                object[] laDataOut;
                int li = this.com.EjecutarSQL(aPar, out laDataOut, out pStError);
                pDataOUT = laDataOut;
                return li;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                object[] aPar = (object[])pDataIN;
                object[] laDataOut;
                int li = this.com.EjecutarSQL(aPar, out laDataOut, out pStError);
                pDataOUT = laDataOut;
                return li;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Stores both values for later rebuilds, then takes the Channel of a ServiceWrapper built
        /// from them. Any earlier channel in com is simply replaced.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            var sw = new ServiceWrapper<IKNmRagasWCF>(valueA, valueB);

            com = sw.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shuts down only the channel currently held. It aborts the channel when it is Faulted,
        /// because Close on a faulted WCF channel throws, and closes it normally otherwise.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                System.ServiceModel.IClientChannel channel = (System.ServiceModel.IClientChannel)this.com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
	}
}
