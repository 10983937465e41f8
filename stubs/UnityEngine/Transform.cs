// Stand-in for UnityEngine.Transform and RectTransform (headless engine): parent and children,
// local and world position (world = parent's + local), scale and Euler rotation; every
// GameObject's transform is a RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal List<Transform> children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Vector3 m_LocalScale = Vector3.one;
        private Vector3 m_LocalEulerAngles;

        public Transform parent { get => parentInternal; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name) => children.Find(child => child.name == name);

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Vector3 position
        {
            get => parentInternal is null ? m_LocalPosition : parentInternal.position + m_LocalPosition;
            set => m_LocalPosition = parentInternal is null ? value : value - parentInternal.position;
        }

        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 localEulerAngles
        {
            get => m_LocalEulerAngles;
            set => m_LocalEulerAngles = new Vector3(Repeat(value.x), Repeat(value.y), Repeat(value.z));
        }

        public Vector3 eulerAngles
        {
            get => parentInternal is null ? m_LocalEulerAngles : Repeat(parentInternal.eulerAngles + m_LocalEulerAngles);
            set => localEulerAngles = parentInternal is null ? value : value - parentInternal.eulerAngles;
        }

        public Quaternion localRotation { get => Quaternion.Euler(m_LocalEulerAngles); set => localEulerAngles = value.eulerAngles; }

        public void Rotate(Vector3 eulers) => localEulerAngles = m_LocalEulerAngles + eulers;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Vector3 worldAngles = eulerAngles;
            parentInternal?.children.Remove(this);
            parentInternal = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                eulerAngles = worldAngles;
            }
            Scene.ActiveChanged(gameObject, was);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal Transform CopyFor(GameObject owner)
        {
            Transform copy = (Transform)ShallowCopy();
            copy.go = owner;
            copy.parentInternal = null;
            copy.children = new List<Transform>();
            return copy;
        }

        private static float Repeat(float angle) => ((angle % 360f) + 360f) % 360f;

        private static Vector3 Repeat(Vector3 angles) => new Vector3(Repeat(angles.x), Repeat(angles.y), Repeat(angles.z));
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }
    }
}
