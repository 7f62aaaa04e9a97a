// Stand-in for the Unity engine: ray casts against the BoxColliders of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // The world-space box around the collider's box.
        public Bounds bounds
        {
            get
            {
                Bounds world = new Bounds(transform.TransformPoint(center), Vector3.zero);
                Vector3 e = size * 0.5f;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    world.Encapsulate(transform.TransformPoint(center + corner));
                }
                return world;
            }
        }

        // The distance along the ray to where it enters the box, or -1. A ray starting inside
        // the box does not hit it, as in Unity.
        internal float Intersect(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformVector(ray.direction);
            Vector3 h = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float ha = axis == 0 ? h.x : axis == 1 ? h.y : h.z;
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < -ha || oa > ha) return -1f;
                    continue;
                }
                float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter >= 0f && enter <= exit ? enter : -1f;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        // Every enabled BoxCollider of an active object on a layer other than Ignore Raycast
        // (2) that the ray enters within maxDistance, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy || go.layer == 2) continue;
                foreach (Component c in go.m_Components)
                {
                    // Only BoxColliders are tested here, so every other collider type is never
                    // hit, unlike Unity.
                    if (!(c is BoxCollider box) || !box.enabled) continue;
                    float t = box.Intersect(ray);
                    if (t >= 0f && t <= maxDistance)
                    {
                        hits.Add(new RaycastHit { collider = box, distance = t, point = ray.origin + ray.direction * t });
                    }
                }
            }
            // Sorted nearest first here; Unity returns RaycastAll hits in no set order, so code
            // that relies on this order only works against the stub.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
