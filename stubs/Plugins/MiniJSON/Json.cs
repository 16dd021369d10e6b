// Stand-in for MiniJSON: the game only imports the namespace (no call to Json), so the class is empty.
namespace MiniJSON
{
	public static class Json
	{
	}
}
