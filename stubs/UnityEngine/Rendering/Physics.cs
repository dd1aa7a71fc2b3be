// Stand-in for Unity's engine (UnityEngine.dll): ray casts against the enabled, active colliders' world boxes (slab test).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            Collider.all.RemoveAll(c => c == null);
            foreach (var c in Collider.all)
            {
                RaycastHit hit;
                if (c.enabled && c.gameObject.activeInHierarchy && Intersect(ray, c.bounds, out hit))
                {
                    hit.collider = c;
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        static bool Intersect(Ray ray, Bounds b, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] c = { b.center.x, b.center.y, b.center.z }, e = { b.size.x / 2, b.size.y / 2, b.size.z / 2 };
            float tMin = 0, tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < c[i] - e[i] || o[i] > c[i] + e[i])
                        return false;
                    continue;
                }
                float t1 = (c[i] - e[i] - o[i]) / d[i], t2 = (c[i] + e[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    var t = t1; t1 = t2; t2 = t;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                    return false;
            }
            hit.distance = tMin;
            return true;
        }
    }
}
