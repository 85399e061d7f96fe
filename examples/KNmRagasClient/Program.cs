// Plays the Delphi client's part: KNmRagasClient host service user password sql
using System;
using KNmRagasBD;

namespace KNmRagasClient
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var server = new KNmRagas();
            // Points the client at host and service before any other call, as the tests also do.
            server.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // A result of 1 signals failure with the reason in error, and the program exits with 1
            // without running the SQL.
            if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            // An SQL error is only printed and the exit code stays 0; on success dataOut holds one
            // object[] of column values per row.
            if (server.EjecutarSQL(new object[] { args[4] }, out dataOut, out error) == 1)
                Console.WriteLine(error);
            else
                foreach (object[] row in (object[])dataOut)
                    Console.WriteLine(string.Join(", ", row));
            server.Dispose();
            return 0;
        }
    }
}
