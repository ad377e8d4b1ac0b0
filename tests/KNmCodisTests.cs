using AppServer;
using KNmCodisBD;
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace Tests
{
    public class KNmCodisTests : IDisposable
    {
        private readonly string puerto;
        private ServiceHost host;
        private readonly KNmCodis codis = new KNmCodis();

        public KNmCodisTests()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            host = ServidorAplicaciones.Iniciar(puerto);
        }

        public void Dispose()
        {
            host.Abort();
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosDelIngreso()
        {
            codis.Set_Appserver("localhost", puerto);
            object salida;
            string error;
            Assert.Equal(0, codis.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
            Assert.Equal(new object[] { "ana", "clave" }, (object[])salida);
        }
    }
}
