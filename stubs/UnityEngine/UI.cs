// Stand-in for the Unity engine: the UnityEngine.UI types the scripts name (Graphic, Image) and the UnityEngine.SceneManagement namespace.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Image : Graphic { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The namespace exists so that `using UnityEngine.SceneManagement;` compiles; the scripts use nothing from it.</summary>
    internal static class SceneManagementPlaceholder { }
}
