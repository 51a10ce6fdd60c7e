// Stand-in for the Unity engine (not Unity's code): transforms. Rotation composes about z only, which
// is all a 2D game turns; scale composes per axis.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        private Vector3 localEuler;

        public Vector3 localEulerAngles
        {
            get => Normalized(localEuler);
            set => localEuler = value;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // The world position and rotation stay as they were, as with the engine's parent setter.
                Vector3 world = position;
                float worldZ = WorldZ;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
                // The local scale is left unchanged here, so under a scaled parent the world scale
                // changes; Unity's parent setter also adjusts localScale to keep the world scale.
                localEuler = new Vector3(localEuler.x, localEuler.y, worldZ - (value == null ? 0f : value.WorldZ));
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        private float WorldZ => localEuler.z + (parentTransform == null ? 0f : parentTransform.WorldZ);
        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => Normalized(new Vector3(localEuler.x, localEuler.y, WorldZ));
            set => localEuler = new Vector3(value.x, value.y, value.z - (parentTransform == null ? 0f : parentTransform.WorldZ));
        }

        public Vector3 right => Rotate(Vector3.right, WorldZ);

        public Vector3 TransformPoint(Vector3 local) => position + Rotate(Vector3.Scale(lossyScale, local), WorldZ);

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 p = Rotate(world - position, -WorldZ);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToArray())
                foreach (Transform t in child.SelfAndDescendants())
                    yield return t;
        }

        internal void CopyTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localScale = localScale;
            other.localEuler = localEuler;
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        private static Vector3 Rotate(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        private static Vector3 Normalized(Vector3 e) => new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));

        private static float Wrap(float degrees)
        {
            float d = degrees % 360f;
            return d < 0 ? d + 360f : d;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Setting anchoredPosition here moves neither localPosition nor position, unlike Unity,
        /// where the two are linked.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
