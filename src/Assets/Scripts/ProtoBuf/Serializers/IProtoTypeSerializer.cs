/*
 * Extends IProtoSerializer with instance creation from a ProtoReader, plus a query and an
 * invocation for callbacks of a given kind.
 */
namespace ProtoBuf.Serializers
{
	internal interface IProtoTypeSerializer : IProtoSerializer
	{
		bool CanCreateInstance();

		object CreateInstance(ProtoReader source);

		void Callback(object value, ProtoBuf.Meta.TypeModel.CallbackType callbackType, SerializationContext context);

		bool HasCallbacks(ProtoBuf.Meta.TypeModel.CallbackType callbackType);
	}
}
