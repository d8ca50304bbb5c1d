// Stand-in for the application server behind IKNmAutolWCF, which is not rebuilt here: it hosts the
// library's own contract over net.tcp and answers each call from what it received, so that the
// library runs on this machine.
namespace AppServer {
	using System;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;
	using KNmAutolBD.ServiceReference;

	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class StandInServer : IKNmAutolWCF {
		// Mono applies the contract's known type object[] to no synchronous operation, so an array
		// can't travel as an object: answers of type object are sent as text.
		const string Providers = "dspClientes,dspEmpleados";
		bool logged;

		/// <summary>
		/// Opens the stand-in at net.tcp://localhost:{port}/KNmAutolWCF; the caller closes it.
		/// </summary>
		public static ServiceHost Open(int port) {
			ServiceHost host = new ServiceHost(typeof(StandInServer));
			host.AddServiceEndpoint(typeof(IKNmAutolWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KNmAutolWCF");
			host.Open();
			return host;
		}

		static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 8808;
			Console.WriteLine("Stand-in app server listening on " + Open(port).Description.Endpoints[0].Address);
			Thread.Sleep(Timeout.Infinite);
		}

		static string Show(object value) {
			object[] arr = value as object[];
			if (arr != null) return "[" + string.Join(", ", arr.Select(Show)) + "]";
			return value is string ? "\"" + value + "\"" : value == null ? "null" : value.ToString();
		}

		/// <summary>
		/// Prints the call, then refuses it on a session that has not logged in and refuses an
		/// empty provider name, program code or company.
		/// </summary>
		void Receive(string operation, string required, params object[] values) {
			Console.WriteLine(operation + "(" + string.Join(", ", values.Select(Show)) + ")");
			if (!logged) throw new FaultException("Sesión no iniciada: " + operation + " requiere ProgramLogin");
			if (required != null && Empty(values[0])) throw new FaultException(operation + ": " + required + " vacío");
		}

		static bool Empty(object value) {
			return string.IsNullOrEmpty(Convert.ToString(value));
		}

		static object First(object[] data) {
			return data != null && data.Length > 0 ? data[0] : null;
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
			Console.WriteLine("ProgramLogin(" + Show(pDataIN) + ")");
			pDataOUT = null;
			pStError = "";
			if (Empty(First(pDataIN))) pStError = "Usuario vacío";
			else if (pDataIN.Length < 2 || Empty(pDataIN[1])) pStError = "Contraseña vacía";
			if (pStError != "") return 1;
			logged = true;
			pDataOUT = new object[] { pDataIN[0] };
			return 0;
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
			Receive("AS_ApplyUpdates", "proveedor", ProviderName, Delta, MaxErrors, OwnerData);
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
			Receive("AS_GetRecords", "proveedor", ProviderName, Count, Options, CommandText, Params, OwnerData);
			RecsOut = Count;
			return Show(new object[] { ProviderName, CommandText, Params });
		}

		public object AS_DataRequest(string ProviderName, object[] Data) {
			Receive("AS_DataRequest", "proveedor", ProviderName, Data);
			return Show(Data);
		}

		public object AS_GetProviderNames() {
			Receive("AS_GetProviderNames", null);
			return Providers;
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData) {
			Receive("AS_GetParams", "proveedor", ProviderName, OwnerData);
			return ProviderName;
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
			Receive("AS_RowRequest", "proveedor", ProviderName, Row, RequestType, OwnerData);
			return Row;
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
			Receive("AS_Execute", "proveedor", ProviderName, CommandText, Params, OwnerData);
			OwnerData = CommandText;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT) {
			Receive("Generic", null, pDataIN);
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor() {
			Receive("BuscarFechaServidor", null);
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg) {
			Receive("ActualizarSalidas", "código de programa", pStCodProg);
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
			Receive("BuscarPathProgramaArreglo", null, pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
			foreach (object code in pArrPrograma)
				if (Empty(code)) throw new FaultException("BuscarPathProgramaArreglo: código de programa vacío");
			pDataOUT = pArrPrograma.Select(code => (object)("/programas/" + code + ".exe")).ToArray();
		}

		public int GenerarRMT(object[] pDataIN) {
			Receive("GenerarRMT", null, pDataIN);
			return pDataIN.Length;
		}

		public void AsignaEmpresa(object[] pDataIN) {
			Receive("AsignaEmpresa", "empresa", First(pDataIN));
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
			Receive("EjecutarSQL", null, pDataIN);
			string sql = Convert.ToString(First(pDataIN));
			pDataOUT = new object[] { sql };
			pStError = sql == "" ? "Texto SQL vacío" : "";
			return sql == "" ? 1 : 0;
		}
	}
}
