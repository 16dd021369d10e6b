// Stand-in for DOTween (DG.Tweening): the game only imports the namespaces, so they just need to exist.
namespace DG.Tweening
{
	internal static class DOTweenNamespace
	{
	}
}

namespace DG.Tweening.Core
{
	internal static class DOTweenCoreNamespace
	{
	}
}
