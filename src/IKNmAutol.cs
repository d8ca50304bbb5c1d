/*
 * Declares the COM-visible contract, under a fixed interface GUID, that COM clients call.
 * Set_Appserver chooses the server from two values. Login, generic calls, SQL execution and the
 * other server operations pass their data as untyped objects.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;


namespace KNmAutolBD
{
	[ComVisible(true)]
	[Guid("51C50275-C866-4818-964F-064AEA8C2100")]
	public interface IKNmAutol
	{
		void Set_Appserver(String valueA, String valueB);
        int ProgramLogin(Object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out object pDataOUT, out string pStError);

	}
}
