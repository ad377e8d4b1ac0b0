/*
 * Declares the COM-visible contract, under a fixed GUID, which KNmCodis implements by forwarding
 * each call to its WCF channel.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmCodisBD
{
    [ComVisible(true)]
    [GuidAttribute("AB1C41D1-ED81-4E64-9974-74C9FE799CF2")]
    public interface IKNmCodis
    {

        /// <summary>
        /// Creates the WCF channel, so it must run before any other member; calling it again aborts
        /// the old channel.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);


        /// <summary>
        /// Returns 1 on a communication or timeout failure, with the message in p_txtError.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);





        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
