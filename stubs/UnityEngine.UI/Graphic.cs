// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic and VertexHelper: a UI element with a colour
// and a material. A change that alters its look, or being enabled, marks its mesh dirty; the mesh is
// rebuilt (OnPopulateMesh) once at the end of that frame, as Unity's canvas update does.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;
        bool m_Dirty;

        public virtual Color color { get { return m_Color; } set { Set(ref m_Color, value); } }
        public virtual Material material { get { return m_Material; } set { Set(ref m_Material, value); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        protected void Set<T>(ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            if (m_Dirty || !IsActive()) return;
            m_Dirty = true;
            StartCoroutine(Rebuild());
        }

        IEnumerator Rebuild()
        {
            yield return new WaitForEndOfFrame();
            m_Dirty = false;
            OnPopulateMesh(new VertexHelper());
        }

        protected override void OnEnable() { base.OnEnable(); SetVerticesDirty(); }
        protected override void OnDisable() { m_Dirty = false; base.OnDisable(); }

        // The base mesh: one quad over the element's rect.
        protected virtual void OnPopulateMesh(VertexHelper toFill) { toFill.Clear(); toFill.AddQuads(1); }
    }

    public abstract class MaskableGraphic : Graphic { }

    // The mesh being built; here only its vertex count, four a quad.
    public class VertexHelper
    {
        public int currentVertCount { get; private set; }
        public void Clear() { currentVertCount = 0; }
        internal void AddQuads(int count) { currentVertCount += 4 * count; }
    }
}
