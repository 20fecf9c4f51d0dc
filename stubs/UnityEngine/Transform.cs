// Stand-in for UnityEngine's Transform and RectTransform: a plain 2D tree (world position = parent
// position + local offset scaled by the parent's scale; rotations compose), siblings, and the
// RectTransform's anchors, pivot, anchored position, size and rect.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition_;
        Vector3 localScale_ = Vector3.one;
        Quaternion localRotation_ = Quaternion.identity;

        public Transform parent { get { return parent_; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public virtual Vector3 localPosition { get { return localPosition_; } set { localPosition_ = value; } }
        public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }
        public Vector3 lossyScale { get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); } }
        public Vector3 position
        {
            // The parent's rotation is left out, so a child's local offset is only scaled, never
            // rotated, and the setter below does the same in reverse; Unity rotates the offset by
            // the parent's rotation.
            get { return parent_ == null ? localPosition : parent_.position + Vector3.Scale(parent_.lossyScale, localPosition); }
            set { localPosition = parent_ == null ? value : Div(value - parent_.position, parent_.lossyScale); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            GameObject go = gameObject, oldRoot = go.Root;
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = p;
            if (p != null) p.children.Add(this);
            else { go.sceneHandle = oldRoot.sceneHandle; go.isAsset = oldRoot.isAsset; }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            if (!go.destroyed) Engine.Refresh(go);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, unlike Unity, where SetSiblingIndex
            // also reorders root objects within their scene.
            if (parent_ == null) return;
            var list = parent_.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        internal virtual void CopyLocal(Transform t)
        {
            localPosition_ = t.localPosition_;
            localScale_ = t.localScale_;
            localRotation_ = t.localRotation_;
        }
        internal void TakeOver(Transform t)
        {
            parent_ = t.parent_;
            CopyLocal(t);
            if (parent_ != null) parent_.children[parent_.children.IndexOf(t)] = this;
            children.AddRange(t.children);
            foreach (var c in children) c.parent_ = this;
            t.destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        Rect ParentRect { get { return parent_ is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
            }
        }
        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorReference + anchoredPosition; return new Vector3(p.x, p.y, localPosition_.z); }
            set { anchoredPosition = new Vector2(value.x, value.y) - AnchorReference; localPosition_.z = value.z; }
        }
        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                Vector2 size = new Vector2(pr.width * (anchorMax.x - anchorMin.x), pr.height * (anchorMax.y - anchorMin.y)) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect;
            int i = (int)axis;
            float parentSize = i == 0 ? pr.width : pr.height;
            Vector2 s = sizeDelta;
            s[i] = size - parentSize * (anchorMax[i] - anchorMin[i]);
            sizeDelta = s;
        }

        internal override void CopyLocal(Transform t)
        {
            base.CopyLocal(t);
            if (!(t is RectTransform r)) { localPosition = t.localPosition_; return; }
            anchorMin = r.anchorMin; anchorMax = r.anchorMax; anchoredPosition = r.anchoredPosition;
            sizeDelta = r.sizeDelta; pivot = r.pivot;
        }
    }
}
