/*
 * Declares the contract that COM clients see. A client first points the object at an application
 * server, then logs in, then makes generic, SQL, date, path and company calls. Results come back
 * through out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRagasBD
{
    [GuidAttribute("E15E6CD5-AF29-453B-988D-0EE03EE21310")]
    [ComVisibleAttribute(true)]
    public interface IKNmRagas
    {
        void Set_Appserver(String valueA, String valueB);
        /// <summary>
        /// Returns the login status. The implementing class treats 1 as a failed login and puts the
        /// reason in p_txtError.
        /// </summary>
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
