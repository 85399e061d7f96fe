/*
 * Exercises KNmRagas end to end against a net.tcp host that each test opens on a fixed port and
 * closes in Dispose, so no two tests share a server session or its in-memory database. xUnit
 * builds a fresh instance per test: the field initializer starts the host, and the constructor
 * points the client at it and logs in as "ana". Each test then checks the values, out and ref
 * arguments or COMException that the client gives. Integer columns come back as long because
 * SQLite returns 64-bit integers.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRagasBD;
using Xunit;

namespace KNmRagasBD.Tests
{
    // Each test reaches the stand-in server as the COM client does: new KNmRagas, Set_Appserver, ProgramLogin.
    public class KNmRagasTests : IDisposable
    {
        /// <summary>
        /// Address is host:port without a scheme, as Set_Appserver takes it, while Url is the full
        /// endpoint the host binds; both must name the same port, and Url must end in the
        /// "KNmRagas" service path.
        /// </summary>
        private const string Address = "localhost:8611";
        private const string Url = "net.tcp://" + Address + "/KNmRagas";
        /// <summary>
        /// Restart replaces this host, so the field is not readonly.
        /// </summary>
        private ServiceHost host = KNmRagasServer.Program.Start(Url);
        private readonly KNmRagas server = new KNmRagas();
        private object data;
        private string error;
        private object owner;

        public KNmRagasTests()
        {
            server.Set_Appserver(Address, "KNmRagas");
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out data, out error));
            Assert.Equal(new object[] { "ana" }, data);
        }

        public void Dispose()
        {
            server.Dispose();
            host.Close();
        }

        /// <summary>
        /// Fails the test unless the call returns 0, then gives the rows, each an object[].
        /// </summary>
        private object[] Sql(string sql)
        {
            Assert.Equal(0, server.EjecutarSQL(new object[] { sql }, out data, out error));
            return (object[])data;
        }

        private void CreateTable()
        {
            Sql("create table T (ID, NOMBRE)");
            Sql("insert into T values (1, 'uno'), (2, 'dos')");
        }

        [Fact]
        public void LoginWithEmptyUserIsRefused()
        {
            var other = new KNmRagas();
            other.Set_Appserver(Address, "KNmRagas");
            Assert.Equal(1, other.ProgramLogin(new object[] { "", "" }, out data, out error));
            Assert.Equal("Usuario no valido", error);
        }

        [Fact]
        public void GetRecordsWithNullCommandAndDBNullParamsReadsTheProvider()
        {
            CreateTable();
            int recsOut;
            // Expects DBNull Params and a null CommandText to be accepted, the whole table T to be
            // read, and Params to be handed back as an empty string.
            object parameters = DBNull.Value;
            object rows = server.AS_GetRecords("T", -1, out recsOut, 0, null, ref parameters, ref owner);
            Assert.Equal(new object[] { new object[] { 1L, "uno" }, new object[] { 2L, "dos" } }, rows);
            Assert.Equal(2, recsOut);
            Assert.Equal("", parameters);
            // With Count 1, only one of the two rows comes back, and Params again returns as ""
            // even though an array was passed.
            parameters = new object[] { 1 };
            Assert.Equal(1, ((object[])server.AS_GetRecords("T", 1, out recsOut, 0, "", ref parameters, ref owner)).Length);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void ApplyUpdatesInsertsTheRowsAndReturnsDBNull()
        {
            Sql("create table T (ID, NOMBRE)");
            int errors;
            object result = server.AS_ApplyUpdates("T", new object[] { new object[] { 3, "tres" } }, 0, out errors, ref owner);
            // When no row fails the server answers null, and the test expects the client to pass
            // on DBNull.Value instead.
            Assert.Equal(DBNull.Value, result);
            Assert.Equal(0, errors);
            Assert.Equal(new object[] { new object[] { 3L, "tres" } }, Sql("select * from T"));
        }

        [Fact]
        public void ProvidersParamsRowsAndExecute()
        {
            CreateTable();
            Assert.Equal(new object[] { "T" }, server.AS_GetProviderNames());
            Assert.Equal(new object[] { "ID", "NOMBRE" }, server.AS_GetParams("T", ref owner));
            // Row 2 is matched against the first column, ID, so only the "dos" row returns.
            Assert.Equal(new object[] { new object[] { 2L, "dos" } }, server.AS_RowRequest("T", 2, 0, ref owner));
            object parameters = null;
            server.AS_Execute("T", "delete from T where ID = 1", ref parameters, ref owner);
            Assert.Equal(new object[] { new object[] { 2L } }, Sql("select ID from T"));
        }

        [Fact]
        public void DBNullInputReachesTheServerAsAnEmptyString()
        {
            // Both calls expect DBNull input to arrive as a one-element array holding "":
            // AS_DataRequest echoes it back, and Generic returns its length, 1.
            Assert.Equal(new object[] { "" }, server.AS_DataRequest("T", DBNull.Value));
            Assert.Equal(1, server.Generic(DBNull.Value, out data));
            Assert.Equal(new object[] { "" }, data);
        }

        [Fact]
        public void ServerDatePathsAndRMT()
        {
            // A window of one minute either side absorbs the call's latency.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            server.BuscarPathProgramaArreglo(new object[] { "NOMINA", "PERSONAL" }, "-e", "A", "ana", out data);
            Assert.Equal(new object[] { "NOMINA.exe -e", "PERSONAL.exe -e" }, data);
            Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void ExitIsRecordedWithUserAndCompany()
        {
            server.AsignaEmpresa(new object[] { "E01" });
            server.ActualizarSalidas("NOMINA");
            Assert.Equal(new object[] { new object[] { "NOMINA", "ana", "E01" } }, Sql("select * from SALIDAS"));
        }

        [Fact]
        public void BadSqlReturnsOneAndTheMessage()
        {
            Assert.Equal(1, server.EjecutarSQL(new object[] { "selec 1" }, out data, out error));
            Assert.Contains("syntax error", error);
        }

        [Fact]
        public void ServerFaultBecomesCOMException()
        {
            // For an empty program code the server throws a FaultException with this text, and the
            // client must surface it as a COMException with the same message.
            Assert.Equal("Programa no valido", Assert.Throws<COMException>(() => server.ActualizarSalidas("")).Message);
        }

        [Fact]
        public void DroppedConnectionLogsInAgainAndRetries()
        {
            int recsOut;
            object parameters = null;
            // Closing and reopening the host drops the client's session, so the next call must
            // still succeed on a new session whose database is empty; that is why only table-free
            // SQL is used.
            Restart();
            Assert.Equal(new object[] { new object[] { 1L } }, server.AS_GetRecords("", -1, out recsOut, 0, "select 1", ref parameters, ref owner));
            Restart();
            Assert.Equal(new object[] { new object[] { 2L } }, Sql("select 2"));
            // The new session starts with no user, so "ana" in SALIDAS shows that the login was
            // repeated.
            server.ActualizarSalidas("NOMINA");
            Assert.Equal(new object[] { new object[] { "ana" } }, Sql("select USUARIO from SALIDAS"));
        }

        private void Restart()
        {
            host.Close();
            host = KNmRagasServer.Program.Start(Url);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            // After Dispose, any call, here the date query, is expected to throw COMException.
            server.Dispose();
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
