/*
 * Drives KNmCodis end to end against the local net.tcp app server and checks both return values
 * and the lines the server prints to the console. The constructor picks a free port, redirects
 * Console.Out into impreso so the server's per-call lines can be asserted, starts the host and
 * logs in. xUnit builds a new instance for each test, so every test gets its own host, login and
 * captured output, and Dispose tears them down. Reiniciar simulates a dropped session by aborting
 * the host and starting another on the same port. The tests then separate the calls that log in
 * again and repeat from those that throw COMException or return an error. A message inspector
 * delays replies to check that timed-out updates are not sent twice.
 */
using AppServer;
using KNmCodisBD;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;
using Xunit;

namespace Tests
{
    // Cada prueba aloja el stand-in en un puerto libre y entra como el cliente de escritorio: Set_Appserver + ProgramLogin.
    public class KNmCodisTests : IDisposable, IDispatchMessageInspector
    {
        /// <summary>
        /// Matches the signatures of EjecutarSQL, Procesar and Progreso, so the three can be looped
        /// over as one delegate type.
        /// </summary>
        private delegate int Proceso(object pDataIn, out object pDataOut, out string pStError);

        private readonly string puerto;
        private ServiceHost host;
        private readonly StringWriter impreso = new StringWriter();
        private readonly TextWriter consola = Console.Out;
        private readonly KNmCodis codis = new KNmCodis();
        private readonly object[] ingreso = { "ana", "clave" };
        private object salida;
        private string error;
        private object ownerData = "";
        private object parametros = "";
        private int cuenta;

        public KNmCodisTests()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped right away
            // so that the service host can bind the same number.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            // Console.Out has to be redirected before the host starts, because the server writes
            // every received call with Console.WriteLine.
            Console.SetOut(impreso);
            host = ServidorAplicaciones.Iniciar(puerto);
            Entrar();
        }

        public void Dispose()
        {
            // Abort drops the channel at once and does not wait for open sessions. The original
            // console writer is then restored for later tests.
            host.Abort();
            Console.SetOut(consola);
        }

        private void Entrar()
        {
            codis.Set_Appserver("localhost", puerto);
            // A successful login returns 0. The echoed login data stays in salida, which the first
            // test checks.
            Assert.Equal(0, codis.ProgramLogin(ingreso, out salida, out error));
        }

        // la sesión se cae: otro host en el mismo puerto
        private void Reiniciar()
        {
            // Aborting breaks the client's open net.tcp session. The new host has a fresh service
            // instance, so its records and params dictionaries start empty. Clearing the output
            // afterwards leaves only lines produced after the drop.
            host.Abort();
            host = ServidorAplicaciones.Iniciar(puerto);
            impreso.GetStringBuilder().Clear();
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosOElError()
        {
            Assert.Equal(new object[] { "ana", "clave" }, (object[])salida);
            // The server checks only the first item, the user. An empty user gives result 1 and
            // the error text "Usuario vacío".
            Assert.Equal(1, codis.ProgramLogin(new object[] { "", "clave" }, out salida, out error));
            Assert.Equal("Usuario vacío", error);
        }

        [Fact]
        public void Generic_DevuelveLaCuentaYLosDatos()
        {
            Assert.Equal(2, codis.Generic(new object[] { "consulta", 7 }, out salida));
            Assert.Equal(new object[] { "consulta", 7 }, (object[])salida);
            // A DBNull input is expected to reach the server as {""}. The server echoes its input
            // and returns its length, so the count is 1.
            Assert.Equal(1, codis.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaHoraDelServidor()
        {
            // Client and server share a machine, so a one-minute window either side absorbs call
            // latency.
            Assert.InRange(codis.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_LleganAlServidor()
        {
            codis.ActualizarSalidas("PRG01");
            codis.AsignaEmpresa(new object[] { "EMP01", 2 });
            // Server lines are the operation name, then the arguments separated by spaces, with
            // arrays in brackets. For example, {"EMP01", 2} prints as "[EMP01,2]".
            Assert.Contains("ActualizarSalidas PRG01", impreso.ToString());
            Assert.Contains("AsignaEmpresa [EMP01,2]", impreso.ToString());
        }

        [Fact]
        public void Procesos_DevuelvenLaSalidaYElResultado()
        {
            codis.BuscarPathProgramaArreglo(new object[] { "PRG01", "PRG02" }, "p", "A", "ana", out salida);
            Assert.Equal(new object[] { "PRG01", "PRG02" }, (object[])salida);
            Assert.Equal(2, codis.GenerarRMT(new object[] { "2026", "12" }));
            foreach (Proceso proceso in new Proceso[] { codis.EjecutarSQL, codis.Procesar, codis.Progreso })
            {
                Assert.Equal(0, proceso(new object[] { "select", 1 }, out salida, out error));
                Assert.Equal(new object[] { "select", 1 }, (object[])salida);
            }
        }

        [Fact]
        public void Midas_IdaYVuelta()
        {
            // The server returns null here, and the client is expected to turn that into
            // DBNull.Value.
            Assert.Equal(DBNull.Value, codis.AS_ApplyUpdates("Empleados", new object[] { 1, "Ana" }, 0, out cuenta, ref ownerData));
            parametros = new object[] { "id", 1 };
            object datos = codis.AS_GetRecords("Empleados", -1, out cuenta, 0, null, ref parametros, ref ownerData);
            Assert.Equal(1, cuenta);
            Assert.Equal(new object[] { 1, "Ana" }, (object[])((object[])datos)[0]);
            // The Params array sent by ref is expected to come back as an empty string, not as the
            // array that was sent.
            Assert.Equal("", parametros);
            // Only "Empleados" is listed, because "Cargos" gets its params only in the next step.
            // The names come from the records and params dictionaries together.
            Assert.Equal(new object[] { "Empleados" }, (object[])codis.AS_GetProviderNames());
            parametros = new object[] { "id", 2 };
            codis.AS_Execute("Cargos", "update", ref parametros, ref ownerData);
            Assert.Equal(new object[] { "id", 2 }, (object[])codis.AS_GetParams("Cargos", ref ownerData));
            Assert.Equal(new object[] { 3, "fila" }, (object[])codis.AS_RowRequest("Empleados", new object[] { 3, "fila" }, 0, ref ownerData));
            // As with Generic, a DBNull Data reaches the server as {""}, and AS_DataRequest echoes
            // it back.
            Assert.Equal(new object[] { "" }, (object[])codis.AS_DataRequest("Empleados", DBNull.Value));
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            codis.Dispose();
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => codis.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            // The server throws a FaultException on an empty array argument. Because fault details
            // are included, its text reaches the client inside the COMException message.
            Assert.Contains("Generic: arreglo vacío", Assert.Throws<COMException>(() => codis.Generic(new object[0], out salida)).Message);
        }

        [Fact]
        public void SesionCaida_LosQueReintentanVuelvenAIngresarYRepiten()
        {
            Func<object>[] reintentan =
            {
                () => codis.AS_ApplyUpdates("Empleados", new object[] { 1 }, 0, out cuenta, ref ownerData),
                () => codis.AS_GetRecords("Empleados", -1, out cuenta, 0, "", ref parametros, ref ownerData),
                () => codis.AS_DataRequest("Empleados", new object[] { "dato" }),
                () => codis.AS_GetProviderNames(),
                () => codis.AS_GetParams("Empleados", ref ownerData),
                () => codis.AS_RowRequest("Empleados", new object[] { "fila" }, 0, ref ownerData),
                () => codis.EjecutarSQL(new object[] { "sql" }, out salida, out error) == 0 ? salida : error,
                () => codis.Progreso(new object[] { "avance" }, out salida, out error) == 0 ? salida : error,
            };
            // These values line up index by index with the calls above. The restarted host has no
            // stored rows or params, so AS_GetRecords gives an empty array and AS_GetParams gives
            // null. A null AS_ApplyUpdates result comes back as DBNull.Value.
            object[] esperados = { DBNull.Value, new object[0], new object[] { "dato" }, new object[0], null, new object[] { "fila" }, new object[] { "sql" }, new object[] { "avance" } };
            for (int i = 0; i < reintentan.Length; i++)
            {
                Reiniciar();
                Assert.Equal(esperados[i], reintentan[i]());
                // The output was cleared by Reiniciar, so this login line can only come from the
                // client logging in again before repeating the call.
                Assert.Contains("ProgramLogin [ana,clave]", impreso.ToString());
            }
        }

        [Fact]
        public void SesionCaida_LosDemasLanzanCOMException()
        {
            Action[] fallan =
            {
                () => codis.Generic(ingreso, out salida),
                () => codis.BuscarFechaServidor(),
                () => codis.ActualizarSalidas("PRG01"),
                () => codis.BuscarPathProgramaArreglo(ingreso, "", "", "", out salida),
                () => codis.GenerarRMT(ingreso),
                () => codis.AsignaEmpresa(ingreso),
                () => codis.AS_Execute("Empleados", "", ref parametros, ref ownerData),
            };
            foreach (Action llamada in fallan)
            {
                // Logging in again before each restart means every call meets a session that was
                // live and then dropped, whatever an earlier failed call left behind.
                Entrar();
                Reiniciar();
                Assert.Throws<COMException>(llamada);
                // No login line means these calls did not try to log in again after the failure.
                Assert.DoesNotContain("ProgramLogin", impreso.ToString());
            }
        }

        [Fact]
        public void SesionCaida_ProcesarYProgramLoginDevuelvenElError()
        {
            Reiniciar();
            // After a dropped session, Procesar still returns 0, but salida is 0 and error holds
            // the failure text.
            Assert.Equal(0, codis.Procesar(ingreso, out salida, out error));
            Assert.Equal(0, salida);
            Assert.NotEmpty(error);
            Entrar();
            Reiniciar();
            // ProgramLogin reports the drop with result 1, salida 0 and a non-empty error, without
            // throwing.
            Assert.Equal(1, codis.ProgramLogin(ingreso, out salida, out error));
            Assert.Equal(0, salida);
            Assert.NotEmpty(error);
        }

        // el servidor aplica la llamada y responde tarde: el cliente agota su tiempo y no debe reenviarla
        [Fact]
        public void TiempoAgotado_ApplyUpdatesYEjecutarSQLNoSeReenvian()
        {
            ((ChannelDispatcher)host.ChannelDispatchers[0]).Endpoints[0].DispatchRuntime.MessageInspectors.Add(this);
            // The inspector's BeforeSendReply sleeps 2 s, and the client timeout below is 1 s. So
            // the server has already run and printed the call when the client gives up. The
            // inspector stays on the host until Dispose.
            Action[] actualizan =
            {
                () => codis.AS_ApplyUpdates("Empleados", new object[] { 1, "Ana" }, 0, out cuenta, ref ownerData),
                () => codis.EjecutarSQL(new object[] { "update" }, out salida, out error),
            };
            foreach (Action llamada in actualizan)
            {
                // OperationTimeout is set through reflection on the private field "com" of
                // KNmCodis, read as an IContextChannel. Renaming that field breaks this test.
                Entrar();
                ((IContextChannel)typeof(KNmCodis).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(codis)).OperationTimeout = TimeSpan.FromSeconds(1);
                impreso.GetStringBuilder().Clear();
                Assert.Contains("TimeoutException", Assert.Throws<COMException>(llamada).Message);
                // Exactly one printed line means the server saw the call once, with no login and
                // no repeated call after the timeout.
                Assert.Single(impreso.ToString().Trim().Split('\n'));
            }
        }

        object IDispatchMessageInspector.AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            // Nothing is done on receive, and the null correlation state is unused.
            return null;
        }

        void IDispatchMessageInspector.BeforeSendReply(ref Message reply, object correlationState)
        {
            // 2000 ms is more than the 1 s client timeout, so this delay forces a real timeout.
            // Because the elapsed time reaches OperationTimeout, the TimeoutException is not
            // changed into a CommunicationException.
            Thread.Sleep(2000);
        }

        [Fact]
        public void SesionCaida_ReingresoRechazadoLanzaElErrorDelIngreso()
        {
            // The login data is changed after the initial login, so the automatic login again
            // sends an empty user. The server's error text then becomes the whole exception
            // message. The change stays in this test, because xUnit builds a new instance for each
            // test.
            ingreso[0] = "";
            Reiniciar();
            Assert.Equal("Usuario vacío", Assert.Throws<COMException>(() => codis.AS_GetProviderNames()).Message);
        }
    }
}
