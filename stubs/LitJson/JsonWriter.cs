// Stand-in for LitJson's JsonWriter; src/ names the type only (in its exporter delegates).
namespace LitJson
{
	public class JsonWriter
	{
	}
}
