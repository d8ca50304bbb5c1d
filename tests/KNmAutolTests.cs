namespace KNmAutolBD.Tests {
	using System;
	using System.ServiceModel;
	using Xunit;

	/// <summary>
	/// Each test opens the stand-in app server in this process and uses KNmAutol as a COM client
	/// does. The tests share one port, so they run one at a time.
	/// </summary>
	[Collection("AppServer")]
	public class KNmAutolTests : IDisposable {
		const int Port = 18808;
		ServiceHost host = AppServer.StandInServer.Open(Port);
		KNmAutol server = new KNmAutol();

		public void Dispose() {
			server.Dispose();
			host.Close();
		}

		int Login(string user, string password, out object dataOut, out string error) {
			server.Set_Appserver("localhost:" + Port, "KNmAutolWCF");
			return server.ProgramLogin(new object[] { user, password }, out dataOut, out error);
		}

		[Fact]
		public void ProgramLoginReturnsTheServersCodeOutDataAndErrorText() {
			object dataOut; string error;
			Assert.Equal(0, Login("ana", "secreto", out dataOut, out error));
			Assert.Equal(new object[] { "ana" }, dataOut);
			Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
			Assert.Equal("Contraseña vacía", error);
		}
	}
}
