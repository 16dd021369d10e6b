// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the game only imports the namespace, so it just needs to exist.
namespace HedgehogTeam.EasyTouch
{
	internal static class EasyTouchNamespace
	{
	}
}
