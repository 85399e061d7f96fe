// Stand-in for the Kactus application server's service: one instance a session, each with its own
// in-memory SQLite database; every answer is computed from the call and the session's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mono.Data.Sqlite;
using KNmRagasBD.ServiceReference;

namespace KNmRagasServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmRagasService : IKNmRagasWCF
    {
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private string user;
        private string company;

        public KNmRagasService()
        {
            db.Open();
        }

        // Runs sql with args bound as @p0, @p1...; returns at most count rows (all when count < 0), each an object[].
        private object[] Rows(string sql, int count, params object[] args)
        {
            var rows = new List<object>();
            using (var command = new SqliteCommand(sql, db))
            {
                for (int i = 0; i < args.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, args[i]);
                using (var reader = command.ExecuteReader())
                    while ((count < 0 || rows.Count < count) && reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows.ToArray();
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { pDataIN[0] };
            pStError = string.IsNullOrEmpty((string)pDataIN[0]) ? "Usuario no valido" : "";
            if (pStError != "")
                return 1;
            user = (string)pDataIN[0];
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            company = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pStError = "";
            try
            {
                pDataOUT = Rows((string)pDataIN[0], -1);
                return 0;
            }
            catch (SqliteException ex)
            {
                pDataOUT = null;
                pStError = ex.Message;
                return 1;
            }
        }

        public object AS_GetProviderNames()
        {
            return Rows("select name from sqlite_master where type = 'table'", -1).Select(row => ((object[])row)[0]).ToArray();
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object[] rows = Rows(CommandText == "" ? "select * from " + ProviderName : CommandText, Count);
            RecsOut = rows.Length;
            return rows;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Rows(CommandText, 0);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            var failed = new List<object>();
            foreach (object[] row in (object[])Delta)
            {
                try
                {
                    Rows("insert into " + ProviderName + " values (" + string.Join(", ", row.Select((value, i) => "@p" + i)) + ")", 0, row);
                }
                catch (SqliteException)
                {
                    failed.Add(row);
                }
            }
            ErrorCount = failed.Count;
            return failed.Count == 0 ? null : failed.ToArray();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            using (var reader = new SqliteCommand("select * from " + ProviderName, db).ExecuteReader())
                return Enumerable.Range(0, reader.FieldCount).Select(i => (object)reader.GetName(i)).ToArray();
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            object[] columns = (object[])AS_GetParams(ProviderName, ref OwnerData);
            return Rows("select * from " + ProviderName + " where " + columns[0] + " = @p0", -1, Row);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data;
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

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Programa no valido");
            Rows("create table if not exists SALIDAS (PROGRAMA, USUARIO, EMPRESA)", 0);
            Rows("insert into SALIDAS values (@p0, @p1, @p2)", 0, pStCodProg, user, company);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(program => (object)(program + ".exe" + (string.IsNullOrEmpty(pStParams) ? "" : " " + pStParams))).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }
    }
}
