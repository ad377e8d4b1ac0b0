using System;
using System.Collections.Generic;
using System.Linq;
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
            Channel = factory.CreateChannel();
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
