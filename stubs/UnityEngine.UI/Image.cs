// Stand-in for UnityEngine.UI.Image: a Graphic showing a sprite (no pixels are drawn; the host reads
// the sprite's name).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { Set(ref m_Sprite, value); } }
    }
}
