/*
 * Exposes a COM object that forwards each call to a session-based WCF channel of IKNmAutolWCF. It
 * converts COM-style arguments such as DBNull and untyped objects into the object[] the contract
 * expects, and turns failures into COMException. Set_Appserver must run first, because it builds
 * the channel that every other method uses through com. ProgramLogin records its input so that
 * InicializaServer can rebuild the channel and replay the login after a transport failure or
 * timeout. Only some methods then retry their call once; the others report the fixed Message text,
 * and Dispose closes or aborts the channel.
 */
namespace KNmAutolBD {
	using System;
	using System.Runtime.InteropServices;

	using System.Net.Security;
	using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Channels;
    using KactusDiscovery;
    using KNmAutolBD.ServiceReference;

    /// <summary>
    /// AutoDual exposes the class's own members to COM for both early and late binding, next to
    /// IKNmAutol and Midas.IAppServer, whose AS_ members are implemented below.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("D40C80B4-A49A-4B9D-81A5-D37DE1D33DD1")]
    [ProgId("KNmAutolBD.KNmAutol")]
	public class KNmAutol : KNmAutolBD.IKNmAutol, global::Midas.IAppServer, IDisposable {
		/// <summary>
		/// The current channel, replaced on each Set_Appserver call. It is null until then, so a
		/// call made earlier ends in a COMException that wraps the NullReferenceException.
		/// </summary>
		private IKNmAutolWCF com;
		/// <summary>
		/// Fixed user-facing text placed after the exception type name when a transport failure or
		/// timeout is reported instead of reconnecting.
		/// </summary>
		string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
		/// <summary>
		/// Input of the most recent ProgramLogin call, replayed by InicializaServer after a
		/// reconnect.
		/// </summary>
		private object g_data_in;
		/// <summary>
		/// Receives the out data of a replayed login; a boxed int here marks a login that failed on
		/// the transport.
		/// </summary>
		private Object g_data_out;
		private string g_Txterror;
		/// <summary>
		/// Endpoint values kept by Set_Appserver so that InicializaServer can build an identical
		/// channel again.
		/// </summary>
		private string g_valueA;
		private string g_valueB;
		public KNmAutol() {
		}

		/// <summary>
		/// Rebuilds the channel from the stored endpoint values and replays the last login. The
		/// order matters: because the contract requires a session, the login must run on the new
		/// channel before any retried call. A result of 1 is reported as a COMException carrying
		/// the server's error text, and a login that failed on the transport (out data 0) as one
		/// carrying the transport's error text.
		/// </summary>
		private void InicializaServer() {
			Set_Appserver(g_valueA, g_valueB);
			// The int test matches the boxed 0 that ProgramLogin returns as out data on a
			// CommunicationException or TimeoutException.
			if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1 || this.g_data_out is int) {
				throw new System.Runtime.InteropServices.COMException(this.g_Txterror);
			}
		}

		#region IKNmAutol Members
		/// <summary>
		/// Both values are kept so a reconnect can rebuild an identical channel; calling this again
		/// aborts the previous channel, often faulted by then, once the new one is made.
		/// </summary>
		public void Set_Appserver(string valueA, string valueB) {
			this.g_valueA = valueA;
			this.g_valueB = valueB;
			IKNmAutolWCF zOld = this.com;
			this.com = new ServiceWrapper<IKNmAutolWCF>(valueA, valueB).Channel;
			// Abort is used because Close on a faulted channel throws; the cast holds because
			// channels created by WCF implement IClientChannel.
			if (zOld != null) ((IClientChannel)zOld).Abort();
		}
		#endregion

		private void OnChannelFaulted(object sender, EventArgs e) {
		}

		#region IDisposable Members

		/// <summary>
		/// Close ends the session gracefully on a healthy channel, while a faulted one can only be
		/// aborted. Without Set_Appserver there is nothing to release.
		/// </summary>
		public void Dispose() {
			if (com != null) {
				if (((IClientChannel)com).State == CommunicationState.Faulted) {
					((IClientChannel)com).Abort();
				} else {
					((IClientChannel)com).Close();
				}
			}
		}

		#endregion

		/// <summary>
		/// Reconnects and retries once on either a transport failure or a timeout. If the retry
		/// itself throws, that exception leaves the method without being wrapped.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
			try {
				object zObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				// A null result becomes DBNull.Value so the COM caller receives a Null variant.
				if (zObj == null) return System.DBNull.Value; else return zObj;
			} catch (System.ServiceModel.FaultException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (CommunicationException) {
				InicializaServer();
				object zObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (zObj == null) return System.DBNull.Value; else return zObj;
			} catch (TimeoutException) {
				InicializaServer();
				object zObj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
				if (zObj == null) return System.DBNull.Value; else return zObj;
			} catch (System.Exception ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) {
			// The contract needs an array, so a scalar is wrapped. For example, DBNull becomes
			// {""}, 5 becomes {5}, and an object[] passes through unchanged.
			if (CommandText == null) CommandText = "";
			if (Params is System.DBNull) Params = "";
			object[] pars;
			if (Params is object[] && !(Params is System.DBNull)) {
				pars = (object[])Params;
			} else {
				pars = new object[1];
				pars[0] = Params;
			}

			try {
				object zObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
				// Params is reset to "" after the call, so whatever the server returns in pars is
				// not handed back to the caller.
				Params = "";
				return zObj;
			} catch (System.ServiceModel.FaultException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (CommunicationException) {
				InicializaServer();
				object zObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
				Params = "";
				return zObj;
			} catch (TimeoutException) {
				InicializaServer();
				object zObj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
				Params = "";
				return zObj;
			} catch (System.Exception ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}
		
		public object AS_DataRequest(string ProviderName, object Data) {
			// Declared outside the try so that the retry in the CommunicationException branch
			// reuses the converted array.
			object[] pars = null;
			try {
				// A non-array, non-DBNull Data fails the cast and is reported as an
				// InvalidCastException COMException.
				if (!(Data is System.DBNull)) {
					pars = (object[])Data;
				} else {
					pars = new object[1];
					pars[0] = "";
				}
				return com.AS_DataRequest(ProviderName, pars);
			} catch (System.ServiceModel.FaultException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_DataRequest(ProviderName, pars);
			} catch (System.TimeoutException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			} catch (System.Exception ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}		

		/// <summary>
		/// Reconnects and retries only on CommunicationException; a timeout is reported with
		/// Message.
		/// </summary>
		public object AS_GetProviderNames() {
			try {
				return com.AS_GetProviderNames();
			} catch (System.ServiceModel.FaultException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_GetProviderNames();
			} catch (System.TimeoutException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			} catch (System.Exception ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Same recovery as AS_GetProviderNames. OwnerData passes by reference both ways and is
		/// sent unchanged on the retry.
		/// </summary>
		public object AS_GetParams(string ProviderName, ref object OwnerData) {
			try {
				return com.AS_GetParams(ProviderName, ref OwnerData);
			} catch (System.ServiceModel.FaultException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			} catch (System.TimeoutException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			} catch (System.Exception ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}
		
		/// <summary>
		/// Row is sent as is, without conversion to an array; recovery follows AS_GetProviderNames.
		/// </summary>
		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
			try {
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			} catch (System.ServiceModel.FaultException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (CommunicationException) {
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			} catch (System.TimeoutException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			} catch (System.Exception ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Never reconnects: a transport failure becomes a COMException with that exception's own
		/// message, and a timeout uses Message.
		/// </summary>
		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
			try {
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); 
			} catch (System.ServiceModel.FaultException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (CommunicationException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.Message);
			} catch (System.TimeoutException ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
			} catch (System.Exception ex) {
				throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
			} 
		}

		/// <summary>
		/// Stores the input before the call, so a later reconnect replays exactly this login. A
		/// transport failure returns 0 with the error text and 0 as out data rather than throwing;
		/// InicializaServer tells it from a good login by that out data.
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {
			try {
                // Stored before the cast, so even an input that fails the cast is what a later
                // reconnect replays.
                g_data_in = p_data_in;
				object[] pars = (object[])p_data_in;
				object[] p_data_out2; int zInt;

				zInt = com.ProgramLogin(pars, out p_data_out2, out p_txtError);
				p_data_out = p_data_out2;
				return zInt;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0; p_txtError = ex.Message; return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0; p_txtError = ex.Message; return 0;
            }
            catch (System.Exception ex) {
                throw new COMException(ex.Message);
            }
		}

        /// <summary>
        /// DBNull input becomes {""}, and any other value must already be an object[]. Transport
        /// failures and timeouts are not retried and are reported with Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pars;
            try
            {
                if (pDataIN is System.DBNull) { pars = new object[1]; pars[0] = ""; } else pars = (object[])pDataIN;
                object[] _pDataOUT;
                int zInt = com.Generic(pars, out _pDataOUT);
                pDataOUT = _pDataOUT;
                return zInt;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (System.Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Returns the server's date and time without any retry. Error texts here separate the type
        /// name from the message with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                  throw new COMException(ex.GetType().FullName + "  " + Message); 
              }
              catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
              catch (System.Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
          }

        /// <summary>
        /// Sends the code to the server with no result; every failure surfaces as a COMException.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                  throw new COMException(ex.GetType().FullName + "  " + Message); 
              }
              catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
              catch (System.Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
          }

        /// <summary>
        /// pArrPrograma must be an object[]. The server's array is returned to COM typed as object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pars = (object[])pArrPrograma;
                object[] _pDataOUT;
                com.BuscarPathProgramaArreglo(pars, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }
        
        /// <summary>
        /// The input must be an object[] or null; the server's int is returned unchanged, with no
        /// reconnect on failure.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pars = (object[])pDataIN;
                return com.GenerarRMT(pars);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Same conversion and error reporting as GenerarRMT, with no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pars = (object[])pDataIN;
                com.AsignaEmpresa(pars);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex)
            {
                  throw new COMException(ex.GetType().FullName + "  " + Message); 
              }
              catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (System.Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

		/// <summary>
		/// Like AS_ApplyUpdates, this reconnects and retries once on both a transport failure and a
		/// timeout. The retry assigns pStError, which satisfies the out rule on that path.
		/// </summary>
		public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
			object[] pars;
			try {
				pars = (object[])pDataIN;
				object[] _pDataOUT; int zInt = com.EjecutarSQL(pars, out _pDataOUT, out pStError);
				pDataOUT = _pDataOUT;
				return zInt;
			} catch (FaultException ex) {
				throw new COMException(ex.Message);
			} catch (CommunicationException) {
				InicializaServer();
				// The cast is repeated because pars is not definitely assigned in the catch, since
				// the first cast itself could have thrown.
				pars = (object[])pDataIN;
				object[] _pDataOUT; int zInt = com.EjecutarSQL(pars, out _pDataOUT, out pStError);
				pDataOUT = _pDataOUT;
				return zInt;
			} catch (TimeoutException) {
				InicializaServer();
				pars = (object[])pDataIN;
				object[] _pDataOUT; int zInt = com.EjecutarSQL(pars, out _pDataOUT, out pStError);
				pDataOUT = _pDataOUT;
				return zInt;
			} catch (System.Exception ex) {
				throw new COMException(ex.GetType().FullName + "  " + ex.Message); 
			}
        }

    }
}
