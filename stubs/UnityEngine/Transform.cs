// Stand-in for Unity's Transform and RectTransform: a parent/child tree with positions (world = parent's world + local,
// rotation about z only, scale kept but not applied to children's positions; nothing is drawn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local;
        float angleZ;

        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentRef; } }
        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 position
        {
            // Adds only the parent's world position, unlike Unity, where the parent's rotation and
            // scale also move the child.
            get { return parentRef == null ? local : parentRef.position + local; }
            set { local = parentRef == null ? value : value - parentRef.position; }
        }
        public Quaternion rotation
        {
            // This property can only be set, and it keeps only the z angle, unlike Unity, where
            // rotation can be read and keeps x and y.
            set { angleZ = value.eulerAngles.z - (parentRef == null ? 0 : parentRef.WorldAngle); }
        }
        public Vector3 eulerAngles { get { return new Vector3(0, 0, WorldAngle); } }
        float WorldAngle { get { return angleZ + (parentRef == null ? 0 : parentRef.WorldAngle); } }
        public Vector3 right
        {
            get { float r = WorldAngle * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(r), Mathf.Sin(r), 0); }
            set { rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
        }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentRef == null ? Vector3.one : parentRef.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        /// <summary>
        /// Ignores the x and y angles, unlike Unity, which turns about every axis.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo) { angleZ += eulers.z; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentRef) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive) EngineLoop.HierarchyActiveChanged(gameObject, nowActive);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public new T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeSelf) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform c in t.children.ToList()) Collect(c, includeInactive, list);
        }
        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                T[] found = t.gameObject.GetComponents<T>();
                if (found.Length > 0) return found[0];
            }
            return default(T);
        }
    }

    public class RectTransform : Transform
    {
    }
}
