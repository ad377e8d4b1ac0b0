// Stand-in del servidor de aplicaciones: no es el servidor real. Sirve IKNmCodisWCF por net.tcp en localhost,
// imprime una línea por llamada con lo recibido y calcula cada respuesta a partir de la entrada.
using KactusDiscovery;
using KNmCodisBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ServidorAplicaciones : IKNmCodisWCF
    {
        private readonly Dictionary<string, List<object>> registros = new Dictionary<string, List<object>>();
        private readonly Dictionary<string, object> parametros = new Dictionary<string, object>();

        public static ServiceHost Iniciar(string puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorAplicaciones), new Uri("net.tcp://localhost:" + puerto + "/"));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmCodisWCF), new NetTcpBinding(SecurityMode.None), "IKNmCodisWCF");
            KnownTypesSerializerBehavior.Aplicar(endpoint);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Iniciar(args[0]);
            Console.WriteLine("Servidor escuchando en " + host.Description.Endpoints[0].Address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        // imprime lo recibido y rechaza los arreglos vacíos; un object[] solo se pasa como (object) para no expandirlo
        private static void Recibir(string operacion, params object[] datos)
        {
            Console.WriteLine(operacion + " " + string.Join(" ", datos.Select(Texto)));
            if (datos.Any(d => d is object[] && ((object[])d).Length == 0))
            {
                throw new FaultException(operacion + ": arreglo vacío");
            }
        }

        private static string Texto(object dato)
        {
            return dato is object[] ? "[" + string.Join(",", ((object[])dato).Select(Texto)) + "]" : Convert.ToString(dato);
        }

        private List<object> Registros(string ProviderName)
        {
            if (!registros.ContainsKey(ProviderName))
            {
                registros[ProviderName] = new List<object>();
            }
            return registros[ProviderName];
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibir("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            Registros(ProviderName).Add(Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibir("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            object[] resultado = Registros(ProviderName).ToArray();
            RecsOut = resultado.Length;
            return resultado;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibir("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Recibir("AS_GetProviderNames");
            return registros.Keys.Union(parametros.Keys).ToArray<object>();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibir("AS_GetParams", ProviderName);
            object resultado;
            parametros.TryGetValue(ProviderName, out resultado);
            return resultado;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibir("AS_RowRequest", ProviderName, Row, RequestType);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibir("AS_Execute", ProviderName, CommandText, Params);
            parametros[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("ProgramLogin", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) ? "Usuario vacío" : "";
            return pStError == "" ? 0 : 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibir("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibir("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibir("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibir("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibir("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Devolver("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver("Progreso", pDataIn, out pDataOut, out pStError);
        }

        private static int Devolver(string operacion, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibir(operacion, (object)pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}
