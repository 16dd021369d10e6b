// Stand-in for Google2u: the game only imports the namespace, so it just needs to exist.
namespace Google2u
{
	internal static class Google2uNamespace
	{
	}
}
