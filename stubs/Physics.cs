// Stand-in for the Unity engine (not Unity itself): 2D trigger colliders, layers and a circle cast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every collider is a trigger; Host sends OnTriggerEnter2D when two start to overlap.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        /// <summary>
        /// How far a world point lies outside the collider; 0 when inside.
        /// </summary>
        internal abstract float Distance(Vector2 point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));

        internal override float Distance(Vector2 point) {
            Vector2 offset = point - (Vector2)transform.position;
            return Math.Max(0f, (float)Math.Sqrt(offset.x * offset.x + offset.y * offset.y) - worldRadius);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override float Distance(Vector2 point) {
            Vector2 local = Transform.Turned(point - (Vector2)transform.position, -transform.angle);
            double outX = Math.Max(0, Math.Abs(local.x) - size.x * Math.Abs(transform.localScale.x) / 2);
            double outY = Math.Max(0, Math.Abs(local.y) - size.y * Math.Abs(transform.localScale.y) / 2);
            return (float)Math.Sqrt(outX * outX + outY * outY);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        // Layers are named as they are first asked for; 0 is the default layer.
        private static readonly List<string> names = new List<string> { "Default" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) {
            if (!names.Contains(layerName)) {
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest circle collider on the mask's layers that a circle swept from origin along
        /// direction touches within distance.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
            var hit = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            Vector2 unit = direction.normalized;
            foreach (var circle in Host.Colliders().OfType<CircleCollider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
                Vector2 toCentre = (Vector2)circle.transform.position - origin;
                float reach = radius + circle.worldRadius;
                float along = toCentre.x * unit.x + toCentre.y * unit.y;
                float across = toCentre.x * toCentre.x + toCentre.y * toCentre.y - along * along;
                if (across > reach * reach) {
                    continue;
                }
                float half = (float)Math.Sqrt(reach * reach - across);
                float entry = Math.Max(0f, along - half);
                if (along + half >= 0f && entry <= distance && entry < nearest) {
                    nearest = entry;
                    hit.collider = circle;
                }
            }
            return hit;
        }
    }
}
