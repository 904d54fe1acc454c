// Stand-in for the Unity engine (UnityEngine): the Transform hierarchy with local/world
// position, rotation and scale (TRS composed through the parents), RectTransform as a holder.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform(GameObject owner) : base(owner)
        {
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = Quaternion.Normalize(value); }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentInternal == null ? _localPosition : parentInternal.TransformPoint(_localPosition);
            set => _localPosition = parentInternal == null ? value : parentInternal.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentInternal == null ? _localRotation : parentInternal.rotation * _localRotation;
            set => localRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>Component-wise product of the scales up the chain (exact without skew).</summary>
        public Vector3 lossyScale => parentInternal == null ? _localScale : Vector3.Scale(parentInternal.lossyScale, _localScale);

        public Transform parent
        {
            get => parentInternal;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentInternal != null)
                {
                    t = t.parentInternal;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentInternal)
            {
                return;
            }
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError($"Cannot make '{name}' a child of its own descendant '{p.name}'.");
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            Detach();
            if (p != null)
            {
                parentInternal = p;
                p.children.Add(this);
            }
            else
            {
                gameObject.isAsset = false;
                Hierarchy.Roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Lifecycle.Refresh(gameObject);
        }

        private static float Div(float a, float b) => b == 0f ? a : a / b;

        internal void Detach()
        {
            if (parentInternal != null)
            {
                parentInternal.children.Remove(this);
                parentInternal = null;
            }
            else
            {
                Hierarchy.Roots.Remove(gameObject);
            }
        }

        /// <summary>Moves the hierarchy links and local values of the old transform onto this one.</summary>
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            parentInternal = old.parentInternal;
            if (parentInternal != null)
            {
                parentInternal.children[parentInternal.children.IndexOf(old)] = this;
            }
            foreach (Transform c in old.children)
            {
                c.parentInternal = this;
                children.Add(c);
            }
            old.children.Clear();
        }

        internal void CopyLocal(Transform original)
        {
            _localPosition = original._localPosition;
            _localRotation = original._localRotation;
            _localScale = original._localScale;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => !c.destroyed && c.name == part);
            }
            return t;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentInternal)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSiblingIndex() => parentInternal == null ? Hierarchy.Roots.IndexOf(gameObject) : parentInternal.children.IndexOf(this);

        public void SetAsFirstSibling() => MoveSibling(0);

        public void SetAsLastSibling() => MoveSibling(int.MaxValue);

        private void MoveSibling(int index)
        {
            if (parentInternal == null)
            {
                Hierarchy.Roots.Remove(gameObject);
                Hierarchy.Roots.Insert(System.Math.Min(index, Hierarchy.Roots.Count), gameObject);
                return;
            }
            List<Transform> list = parentInternal.children;
            list.Remove(this);
            list.Insert(System.Math.Min(index, list.Count), this);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return parentInternal == null ? v : parentInternal.TransformPoint(v);
        }

        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 r = _localRotation * Vector3.Scale(_localScale, v);
            return parentInternal == null ? r : parentInternal.TransformVector(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentInternal == null ? p : parentInternal.InverseTransformPoint(p);
            return InverseScale(Quaternion.Inverse(_localRotation) * (local - _localPosition));
        }

        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 local = parentInternal == null ? v : parentInternal.InverseTransformVector(v);
            return InverseScale(Quaternion.Inverse(_localRotation) * local);
        }

        private Vector3 InverseScale(Vector3 v) => new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(d, Vector3.up);
            }
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    /// <summary>Holds what is set on it; rect follows sizeDelta, anchors and the parent rect.</summary>
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _anchoredPosition;

        internal RectTransform(GameObject owner) : base(owner)
        {
        }

        public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
        public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
        public Vector2 pivot { get => _pivot; set => _pivot = value; }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 anchoredPosition { get => _anchoredPosition; set => _anchoredPosition = value; }

        public Vector2 offsetMin
        {
            get => _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
            set
            {
                Vector2 d = value - offsetMin;
                _sizeDelta -= d;
                _anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
            set
            {
                Vector2 d = value - offsetMax;
                _sizeDelta += d;
                _anchoredPosition += Vector2.Scale(d, _pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = parentInternal is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
                Vector2 size = _sizeDelta + Vector2.Scale(_anchorMax - _anchorMin, parentSize);
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>With no camera (overlay canvas) world x/y are screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}
