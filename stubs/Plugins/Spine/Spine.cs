// Stand-in for the Spine runtime and spine-unity: the skeleton component the game's scripts call, and the types the src/Spine fragments name. Animations play nothing.

/// <summary>A skeleton animation component; it keeps its time scale and draws nothing.</summary>
public class SkeletonAnimation : UnityEngine.MonoBehaviour
{
	public float timeScale = 1f;
}

namespace Spine
{
	public class AtlasPage
	{
	}

	public class Event
	{
	}

	public class Skeleton
	{
	}
}
