// Does a COM client's part: creates the library, connects, logs in and asks a few things.
// Arguments: the app server's host:port, the service's name, the user and the password.
namespace Example {
	using System;
	using KNmAutolBD;

	static class Program {
		static void Main(string[] args) {
			KNmAutol server = new KNmAutol();
			server.Set_Appserver(args[0], args[1]);
			object dataOut; string error;
			int code = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
			Console.WriteLine("ProgramLogin: " + code + " " + error);
			Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
			string names = (string)server.AS_GetProviderNames();
			Console.WriteLine("AS_GetProviderNames: " + names);
			int recsOut; object pars = DBNull.Value, ownerData = null;
			object records = server.AS_GetRecords(names.Split(',')[0], 10, out recsOut, 0, null, ref pars, ref ownerData);
			Console.WriteLine("AS_GetRecords: " + recsOut + " " + records);
			server.Dispose();
		}
	}
}
