// Stand-in for the Spine runtime (spine-unity): SkeletonAnimation (global namespace, as this project's runtime has it) and Spine.Unity.SkeletonDataAsset (values kept, nothing drawn).
using UnityEngine;
using Spine.Unity;

// Plays AnimationName from its skeleton data (values kept, nothing drawn).
public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName = "default";
	public bool loop = false;
	public float timeScale = 1f;

	[SerializeField] string _animationName;

	public string AnimationName
	{
		get { return _animationName; }
		set { _animationName = value; }
	}

	// Rebuilds the skeleton from skeletonDataAsset with initialSkinName; the current animation
	// starts again.
	public void Reset()
	{
		if (skeletonDataAsset == null) Debug.LogError("Missing SkeletonData asset.");
	}
}

namespace Spine
{
	internal static class SpineNamespace
	{
	}
}

namespace Spine.Unity
{
	public class AtlasAsset : ScriptableObject
	{
		public Material[] materials = new Material[] { new Material(Shader.Find("Spine/Skeleton")) };
	}

	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAsset atlasAsset = ScriptableObject.CreateInstance<AtlasAsset>();
	}
}
