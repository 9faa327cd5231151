namespace rennotia
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name="Role_Wealth")]
	public class Role_Wealth
	{
	}
}
