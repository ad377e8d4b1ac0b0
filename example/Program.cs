// Hace la parte del cliente de escritorio: crea KNmCodis y llama cada miembro una vez.
// Argumentos: host puerto usuario clave
using KNmCodisBD;
using System;

namespace Example
{
    public class Program
    {
        /// <summary>
        /// Renders a value for the console, descending into nested object[] so that arrays print in
        /// brackets with comma-separated items. For example, {"a", {1, 2}} gives "[a,[1,2]]". Any
        /// other value goes through Convert.ToString, which turns null into an empty string.
        /// </summary>
        private static string Texto(object dato)
        {
            return dato is object[] ? "[" + string.Join(",", Array.ConvertAll((object[])dato, Texto)) + "]" : Convert.ToString(dato);
        }

        public static void Main(string[] args)
        {
            KNmCodis codis = new KNmCodis();
            // The program needs four arguments: host, port, user and password. With fewer,
            // indexing args throws IndexOutOfRangeException. The server address is set first, and
            // the login then follows, the same entry order the tests use before any other call.
            codis.Set_Appserver(args[0], args[1]);
            object salida;
            string error;
            int resultado = codis.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
            Console.WriteLine("ProgramLogin: " + resultado + " " + Texto(salida) + " " + error);
            resultado = codis.Generic(new object[] { "consulta", 7 }, out salida);
            Console.WriteLine("Generic: " + resultado + " " + Texto(salida));
            Console.WriteLine("BuscarFechaServidor: " + codis.BuscarFechaServidor());
            codis.ActualizarSalidas("PRG01");
            Console.WriteLine("ActualizarSalidas: hecho");
            // args[2], the login user, is reused here as the user code.
            codis.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "params", "A", args[2], out salida);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
            Console.WriteLine("GenerarRMT: " + codis.GenerarRMT(new object[] { "2026", "12" }));
            codis.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: hecho");
            resultado = codis.EjecutarSQL(new object[] { "select 1" }, out salida, out error);
            Console.WriteLine("EjecutarSQL: " + resultado + " " + Texto(salida) + " " + error);
            resultado = codis.Procesar(new object[] { "proceso", 1 }, out salida, out error);
            Console.WriteLine("Procesar: " + resultado + " " + Texto(salida) + " " + error);
            resultado = codis.Progreso(new object[] { "proceso" }, out salida, out error);
            Console.WriteLine("Progreso: " + resultado + " " + Texto(salida) + " " + error);

            // This single ownerData object goes by ref through every AS_* call below, so anything
            // a call writes back into it is what the next call sends.
            object ownerData = "";
            int errores;
            Console.WriteLine("AS_ApplyUpdates: " + codis.AS_ApplyUpdates("Empleados", new object[] { 1, "Ana" }, 0, out errores, ref ownerData) + " errores " + errores);
            // parametros starts as DBNull.Value for AS_GetRecords and is then replaced by an
            // object[] for AS_Execute. The server stores that array per provider, and AS_GetParams
            // reads it back.
            object parametros = DBNull.Value;
            int registros;
            object datos = codis.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + registros + " " + Texto(datos));
            Console.WriteLine("AS_GetProviderNames: " + Texto(codis.AS_GetProviderNames()));
            parametros = new object[] { "id", 1 };
            codis.AS_Execute("Empleados", "update", ref parametros, ref ownerData);
            Console.WriteLine("AS_GetParams: " + Texto(codis.AS_GetParams("Empleados", ref ownerData)));
            Console.WriteLine("AS_RowRequest: " + Texto(codis.AS_RowRequest("Empleados", new object[] { 1 }, 0, ref ownerData)));
            Console.WriteLine("AS_DataRequest: " + Texto(codis.AS_DataRequest("Empleados", new object[] { "dato" })));
            // Dispose comes last because the tests show that any call after it fails with a
            // COMException whose message mentions ObjectDisposedException.
            codis.Dispose();
            Console.WriteLine("Dispose: hecho");
        }
    }
}
