// Stand-in for UnityEngine's Canvas (render mode, camera, scale factor, root test) and CanvasGroup
// (the alpha of a group of UI elements). Nothing is drawn; the host reads these values.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1;

        // A root canvas has no canvas above it.
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
