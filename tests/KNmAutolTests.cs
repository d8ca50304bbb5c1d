namespace KNmAutolBD.Tests {
	using System;
	using System.Runtime.InteropServices;
	using System.ServiceModel;
	using Xunit;

	/// <summary>
	/// Each test opens the stand-in app server in this process and uses KNmAutol as a COM client
	/// does. The tests share one port, so they run one at a time.
	/// </summary>
	[Collection("AppServer")]
	public class KNmAutolTests : IDisposable {
		/// <summary>
		/// The reconnect-failure test also binds a raw TcpListener to this same port after closing
		/// the host.
		/// </summary>
		const int Port = 18808;
		ServiceHost host = AppServer.StandInServer.Open(Port);
		KNmAutol server = new KNmAutol();

		public void Dispose() {
			server.Dispose();
			host.Close();
		}

		/// <summary>
		/// Set_Appserver runs on every login with "localhost:18808" and "KNmAutolWCF", which is the
		/// same address that StandInServer.Open builds.
		/// </summary>
		int Login(string user, string password, out object dataOut, out string error) {
			server.Set_Appserver("localhost:" + Port, "KNmAutolWCF");
			return server.ProgramLogin(new object[] { user, password }, out dataOut, out error);
		}

		void Login() {
			object dataOut; string error;
			Assert.Equal(0, Login("ana", "secreto", out dataOut, out error));
		}

		/// <summary>
		/// The reopened host starts with no logged-in session, so the client's next call meets a
		/// lost session.
		/// </summary>
		void RestartServer() {
			host.Close();
			host = AppServer.StandInServer.Open(Port);
		}

		object GetRecords(object pars, out int recsOut) {
			object ownerData = null;
			object answer = server.AS_GetRecords("dspClientes", 5, out recsOut, 0, null, ref pars, ref ownerData);
			Assert.Equal("", pars);
			return answer;
		}

		[Fact]
		public void ProgramLoginReturnsTheServersCodeOutDataAndErrorText() {
			object dataOut; string error;
			Assert.Equal(0, Login("ana", "secreto", out dataOut, out error));
			Assert.Equal(new object[] { "ana" }, dataOut);
			Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
			Assert.Equal("Contraseña vacía", error);
		}

		[Fact]
		public void AS_GetRecordsSendsEmptyTextForNullAndDBNullAndArraysAsTheyAre() {
			Login();
			int recsOut;
			Assert.Equal("[\"dspClientes\", \"\", [\"\"]]", GetRecords(DBNull.Value, out recsOut));
			Assert.Equal(5, recsOut);
			Assert.Equal("[\"dspClientes\", \"\", [\"a\", \"b\"]]", GetRecords(new object[] { "a", "b" }, out recsOut));
		}

		[Fact]
		public void DataProviderMembersForwardToTheServer() {
			Login();
			int errorCount; object ownerData = null;
			Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("dspClientes", "delta", 0, out errorCount, ref ownerData));
			Assert.Equal("dspClientes,dspEmpleados", server.AS_GetProviderNames());
			Assert.Equal("dspEmpleados", server.AS_GetParams("dspEmpleados", ref ownerData));
			Assert.Equal("[\"\"]", server.AS_DataRequest("dspClientes", DBNull.Value));
			Assert.Equal("fila", server.AS_RowRequest("dspClientes", "fila", 0, ref ownerData));
			object pars = "";
			server.AS_Execute("dspClientes", "BORRAR", ref pars, ref ownerData);
			Assert.Equal("BORRAR", ownerData);
		}

		[Fact]
		public void GenericSendsDBNullAsOneEmptyString() {
			Login();
			object dataOut;
			Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
			Assert.Equal(new object[] { "" }, dataOut);
		}

		[Fact]
		public void InputThatIsNotAnArrayIsReportedAsACOMException() {
			Login();
			object dataOut;
			// A plain string where an array is expected fails as an InvalidCastException. It
			// surfaces as a COMException whose message starts with that type name.
			Assert.StartsWith("System.InvalidCastException", Assert.Throws<COMException>(() => server.Generic("x", out dataOut)).Message);
			Assert.StartsWith("System.InvalidCastException", Assert.Throws<COMException>(() => server.AS_DataRequest("dspClientes", "x")).Message);
		}

		[Fact]
		public void UtilityMembersForwardToTheServer() {
			Login();
			Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			server.ActualizarSalidas("NM001");
			object dataOut; string error;
			server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "A", "ana", out dataOut);
			Assert.Equal(new object[] { "/programas/NM001.exe", "/programas/NM002.exe" }, dataOut);
			Assert.Equal(2, server.GenerarRMT(new object[] { "a", "b" }));
			server.AsignaEmpresa(new object[] { "EMP01" });
			Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
			Assert.Equal(new object[] { "SELECT 1" }, dataOut);
			Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out dataOut, out error));
			Assert.Equal("Texto SQL vacío", error);
		}

		[Fact]
		public void ServerFaultsBecomeCOMExceptionsWithTheServersText() {
			Login();
			object dataOut;
			Assert.Equal("ActualizarSalidas: código de programa vacío", Assert.Throws<COMException>(() => server.ActualizarSalidas("")).Message);
			Assert.Equal("BuscarPathProgramaArreglo: código de programa vacío", Assert.Throws<COMException>(() => server.BuscarPathProgramaArreglo(new object[] { "" }, "", "A", "ana", out dataOut)).Message);
			Assert.Equal("AsignaEmpresa: empresa vacío", Assert.Throws<COMException>(() => server.AsignaEmpresa(new object[] { "" })).Message);
		}

		[Fact]
		public void ALostSessionReconnectsAndReplaysTheLoginExceptInAS_Execute() {
			// After each restart, GetRecords and EjecutarSQL still succeed, so the login was
			// replayed on a new session. AS_Execute throws instead.
			Login();
			RestartServer();
			int recsOut;
			Assert.Equal("[\"dspClientes\", \"\", [\"\"]]", GetRecords(DBNull.Value, out recsOut));
			RestartServer();
			object dataOut; string error;
			Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
			RestartServer();
			object pars = "", ownerData = null;
			Assert.Throws<COMException>(() => server.AS_Execute("dspClientes", "BORRAR", ref pars, ref ownerData));
		}

		[Fact]
		public void AReconnectWhoseLoginIsRefusedOrNotDeliveredThrowsACOMException() {
			object dataOut; string error;
			// The refused login still leaves its credentials with the client. After the restart
			// the replayed login is refused as well, and its error text becomes the COMException
			// message.
			Assert.Equal(1, Login("ana", "", out dataOut, out error));
			RestartServer();
			int recsOut;
			Assert.Equal("Contraseña vacía", Assert.Throws<COMException>(() => GetRecords(DBNull.Value, out recsOut)).Message);
			Login();
			host.Close();
			// A server that drops every connection: the channel is made, but the replayed login fails.
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, Port);
			listener.Start();
			// Accepts and immediately closes every connection until listener.Stop makes
			// AcceptTcpClient throw, which ends the thread.
			new System.Threading.Thread(() => { try { while (true) listener.AcceptTcpClient().Close(); } catch (Exception) { } }).Start();
			// The exception is recorded rather than asserted at once, so the listener is stopped
			// before the assertion can fail.
			Exception failure = Record.Exception(() => GetRecords(DBNull.Value, out recsOut));
			listener.Stop();
			Assert.IsType<COMException>(failure);
		}

		[Fact]
		public void ProgramLoginWithTheServerGoneReturnsZeroWithTheTransportError() {
			Login();
			host.Close();
			object dataOut; string error;
			// With the host closed, ProgramLogin still returns 0 and reports the transport failure
			// only through the error text.
			Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
			Assert.NotEmpty(error);
		}

		[Fact]
		public void CallsBeforeSet_AppserverOrAfterDisposeThrowCOMExceptions() {
			// Before Set_Appserver and after Dispose, the call throws a COMException.
			Assert.Throws<COMException>(() => server.BuscarFechaServidor());
			Login();
			server.Dispose();
			Assert.Throws<COMException>(() => server.BuscarFechaServidor());
		}
	}
}
