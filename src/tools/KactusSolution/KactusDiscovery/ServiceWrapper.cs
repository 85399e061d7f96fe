using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string address, string service)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + address + "/" + service);
            // Must run before CreateChannel, because the endpoint's description is fixed once a
            // channel is built from it.
            ObjectArrayKnownType.Apply(factory.Endpoint);
            Channel = factory.CreateChannel();
        }
    }

    // Mono's WCF ignores [ServiceKnownType(typeof(object[]))]; this serializer behavior adds it to every operation.
    public class ObjectArrayKnownType : DataContractSerializerOperationBehavior
    {
        public ObjectArrayKnownType(OperationDescription operation) : base(operation)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            // Adds object[] to a copy, so the list the caller passed is left unchanged.
            return base.CreateSerializer(type, name, ns, new List<Type>(knownTypes) { typeof(object[]) });
        }

        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                // Removing the default leaves this subclass as the operation's only serializer
                // behavior, so it is the one used.
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new ObjectArrayKnownType(operation));
            }
        }
    }
}
