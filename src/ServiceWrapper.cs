using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal WCF hacia el servidor de aplicaciones: net.tcp sin seguridad a valueA (host) y valueB (puerto).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None));
            factory.Endpoint.Address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + factory.Endpoint.Contract.Name);
            KnownTypesSerializerBehavior.Aplicar(factory.Endpoint);
            Channel = (T)new CanalSesion(factory.CreateChannel()).GetTransparentProxy();
        }

        /// <summary>
        /// Mono no informa la caída de la sesión net.tcp como .NET Framework: la llamada siguiente sale al instante con
        /// TimeoutException. Este proxy la entrega como CommunicationException; un tiempo agotado de verdad (OperationTimeout del canal) sigue igual.
        /// </summary>
        private class CanalSesion : RealProxy, IRemotingTypeInfo
        {
            private readonly T canal;

            public CanalSesion(T canal) : base(typeof(T))
            {
                this.canal = canal;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsInstanceOfType(canal);
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage llamada = (IMethodCallMessage)msg;
                object[] args = llamada.Args;
                DateTime inicio = DateTime.UtcNow;
                try
                {
                    object resultado = llamada.MethodBase.Invoke(canal, args);
                    return new ReturnMessage(resultado, args, args.Length, llamada.LogicalCallContext, llamada);
                }
                catch (TargetInvocationException ex)
                {
                    Exception error = ex.InnerException;
                    if (error is TimeoutException && DateTime.UtcNow - inicio < ((IContextChannel)canal).OperationTimeout)
                    {
                        error = new CommunicationException(error.Message, error);
                    }
                    return new ReturnMessage(error, llamada);
                }
            }
        }
    }

    /// <summary>
    /// Mono no entrega a su serializador los ServiceKnownType de cada operación en las llamadas síncronas;
    /// este comportamiento se los pasa. Lo usan el cliente y el servidor.
    /// </summary>
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        public KnownTypesSerializerBehavior(OperationDescription operation) : base(operation)
        {
            operacion = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, knownTypes.Union(operacion.KnownTypes));
        }

        public static void Aplicar(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
        }
    }
}
