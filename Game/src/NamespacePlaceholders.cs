// Namespaces the files import without using anything from them; one placeholder type each so the
// using directives resolve.

namespace Syderex.OwlNGUIExtensions.UI
{
	internal static class NamespacePlaceholder { }
}

namespace OwlNetworkManager
{
	internal static class NamespacePlaceholder { }
}

namespace Assets.Scripts.MyNamespace
{
	internal static class NamespacePlaceholder { }
}

namespace Assets.Scripts.MyNamespace.MyEnumNamespace
{
	internal static class NamespacePlaceholder { }
}

namespace system
{
	internal static class NamespacePlaceholder { }
}
