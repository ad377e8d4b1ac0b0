using KNmCodisBD.ServiceReference;
using System;
using System.Runtime.InteropServices;

namespace KNmCodisBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("B079B3E1-3BE9-47FC-A3D6-E87F43606E66")]
    [ProgId("KNmCodisBD.KNmCodis")]
    public class KNmCodis : IKNmCodis, Midas.IAppServer, IDisposable
    {
        private readonly string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private string g_Txterror;
        private object g_data_in;
        private object g_data_out;
        private string g_valueA;
        private string g_valueB;
        private IKNmCodisWCF com;



        public KNmCodis()
        {
        }

        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {

                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }

        }


        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            if (com != null)
            {
                ((System.ServiceModel.IClientChannel)com).Abort();
            }
            com = new KactusDiscovery.ServiceWrapper<IKNmCodisWCF>(valueA, valueB).Channel;

        }



        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else

                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }


        // MIDAS


        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object XResultado;

            try
            {
                XResultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (XResultado == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return XResultado;
                }
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                object XResultados = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (XResultados == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return XResultados;
                }
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }

            object[] iParams;
            if (Params is object[] && !(Params is DBNull))
            {
                iParams = (object[])Params;
            }
            else
            {
                iParams = new object[1];
                iParams[0] = Params;
            }

            try
            {
                object XResultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref iParams, ref OwnerData);
                Params = "";
                return XResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                object XResultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref iParams, ref OwnerData);
                Params = "";
                return XResultado;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                object XResultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref iParams, ref OwnerData);
                Params = "";
                return XResultado;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] iParams;
            if (!(Data is DBNull))
            {
                // cast de cliente a typed object[] para el WCF
                iParams = (object[])Data;
            }
            else
            {
                iParams = new object[1];
                iParams[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, iParams);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, iParams);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        // INKTCODIS



        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // se almacena en variable global para que quede disponible cuando se activa reconexión
                g_data_in = p_data_in;
                // Casteo / conversión de object [] tipado obligatorio
                object[] pDataIn = (object[])p_data_in;
                object[] pDataOut;
                int iResultado = com.ProgramLogin(pDataIn, out pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return iResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }

        }



        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] iParams;
            if (pDataIN is DBNull)
            {
                iParams = new object[1];
                iParams[0] = "";
            }
            else
            {
                // cast de cliente a typed object[] para el WCF
                iParams = (object[])pDataIN;
            }

            try
            {
                object[] pDataOutput;
                int iResultado = com.Generic(iParams, out pDataOutput);
                pDataOUT = pDataOutput;
                return iResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);

            }

        }


        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }

        }



        public void ActualizarSalidas(string pStCodProg)
        {

            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }

        }


        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {


            try
            {
                // Casteo / conversión de object [] tipado obligatorio
                object[] iArrPrograma = (object[])pArrPrograma;
                // variable de salida castear
                object[] pDataOutput;
                com.BuscarPathProgramaArreglo(iArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOutput);
                pDataOUT = pDataOutput;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }

        }

        public int GenerarRMT(object pDataIN)
        {

            try
            {
                // Casteo / conversión de object [] tipado obligatorio
                object[] iDataIN = (object[])pDataIN;
                return com.GenerarRMT(iDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }

        }

        public void AsignaEmpresa(object pDataIN)
        {

            try
            {

                object[] iDataIN = (object[])pDataIN;
                com.AsignaEmpresa(iDataIN);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }

        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                // Casteo / conversión de object [] tipado obligatorio
                object[] iDataIN = (object[])pDataIN;
                // variable de salida castear
                object[] pDataOutput;
                int iResultado = com.EjecutarSQL(iDataIN, out pDataOutput, out pStError);
                pDataOUT = pDataOutput;
                return iResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                object[] iDataIN = (object[])pDataIN;
                // variable de salida castear
                object[] pDataOutput;
                int iResultado = com.EjecutarSQL(iDataIN, out pDataOutput, out pStError);
                pDataOUT = pDataOutput;
                return iResultado;
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }

        }

        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // Casteo / conversión de object [] tipado obligatorio
                object[] iDataIN = (object[])pDataIn;
                // variable de salida castear
                object[] pDataOutput;
                int iResultado = com.Procesar(iDataIN, out pDataOutput, out pStError);
                pDataOut = pDataOutput;
                return iResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }


        }


        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // Casteo / conversión de object [] tipado obligatorio
                object[] iDataIN = (object[])pDataIn;
                // variable de salida castear
                object[] pDataOutput;
                int iResultado = com.Progreso(iDataIN, out pDataOutput, out pStError);
                pDataOut = pDataOutput;
                return iResultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);

            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                object[] iDataIN = (object[])pDataIn;
                // variable de salida castear
                object[] pDataOutput;
                int iResultado = com.Progreso(iDataIN, out pDataOutput, out pStError);
                pDataOut = pDataOutput;
                return iResultado;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                object[] iDataIN = (object[])pDataIn;
                // variable de salida castear
                object[] pDataOutput;
                int iResultado = com.Progreso(iDataIN, out pDataOutput, out pStError);
                pDataOut = pDataOutput;
                return iResultado;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);

            }


        }

    }


}




namespace KNmCodisBD.ServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmCodisWCF", SessionMode = System.ServiceModel.SessionMode.Required)]
    public interface IKNmCodisWCF
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmCodisWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmCodisWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmCodisWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmCodisWCF/AS_GetProviderNamesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetProviderNames();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmCodisWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);


        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmCodisWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AS_Execute", ReplyAction = "http://kactus/IKNmCodisWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);



        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmCodisWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/Generic", ReplyAction = "http://kactus/IKNmCodisWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmCodisWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmCodisWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);





        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmCodisWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmCodisWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmCodisWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmCodisWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/Procesar", ReplyAction = "http://kactus/IKNmCodisWCF/ProcesarResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKNmCodisWCF/Progreso", ReplyAction = "http://kactus/IKNmCodisWCF/ProgresoResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);



    }


}
