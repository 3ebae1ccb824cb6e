// Stand-in for the Unity engine: the UnityEngine.UI types the scripts name (Graphic, Image) and the UnityEngine.SceneManagement namespace.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The namespace exists so that `using UnityEngine.SceneManagement;` compiles; the scripts use nothing from it.</summary>
    internal static class SceneManagementPlaceholder { }
}
