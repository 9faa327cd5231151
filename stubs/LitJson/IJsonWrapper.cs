// Stand-in for LitJson's IJsonWrapper; src/ names the type only (in its wrapper-factory delegate).
namespace LitJson
{
	public interface IJsonWrapper
	{
	}
}
