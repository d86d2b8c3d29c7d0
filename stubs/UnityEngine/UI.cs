// Stands in for the Unity engine's UI (not rebuilt): texts and filled images, which the host prints.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; } = "";
    }

    public class Image : Component
    {
        public float fillAmount { get; set; }
    }
}
