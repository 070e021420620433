// A plain stand-in for the Unity engine (no renderer): 2D physics with axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezeAll = 7 }

    /// <summary>Mass 1. A dynamic body falls and is pushed out of the solid colliders of others; a
    /// kinematic body moves by its velocity only; FreezeAll stops it.</summary>
    public class Rigidbody2D : Component
    {
        public const float Gravity = -9.81f;
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity = velocity + force * (mode == ForceMode2D.Force ? Host.StepTime : 1);

        internal void Step(List<Collider2D> solids)
        {
            if (constraints == RigidbodyConstraints2D.FreezeAll) { velocity = Vector2.zero; return; }
            if (!isKinematic) velocity.y += Gravity * gravityScale * Host.StepTime;
            var own = solids.Where(c => c.Body == this).ToList();
            var others = solids.Where(c => c.Body != this).ToList();
            Move(0, velocity.x * Host.StepTime, own, others);
            Move(1, velocity.y * Host.StepTime, own, others);
        }

        /// <summary>Moves along one axis, then pushes out of every solid it overlaps along that
        /// axis, losing the velocity that points into it.</summary>
        void Move(int axis, float delta, List<Collider2D> own, List<Collider2D> others)
        {
            var p = transform.position;
            if (axis == 0) p.x += delta; else p.y += delta;
            transform.position = p;
            if (isKinematic) return;
            foreach (var mine in own)
                foreach (var other in others)
                {
                    Rect a = mine.Bounds, b = other.Bounds;
                    if (!a.Overlaps(b, -Host.Epsilon)) continue;
                    float back = a.Max(axis) - b.Min(axis), forward = b.Max(axis) - a.Min(axis);
                    float push = delta > 0 || (delta == 0 && back < forward) ? -back : forward;
                    p = transform.position;
                    if (axis == 0) p.x += push; else p.y += push;
                    transform.position = p;
                    float v = axis == 0 ? velocity.x : velocity.y;
                    if (v * push < 0) { if (axis == 0) velocity.x = 0; else velocity.y = 0; }
                }
        }
    }

    internal struct Rect
    {
        public float xMin, yMin, xMax, yMax;
        public float Min(int axis) => axis == 0 ? xMin : yMin;
        public float Max(int axis) => axis == 0 ? xMax : yMax;
        /// <summary>Overlap by more than -margin on both axes (a positive margin counts touching).</summary>
        public bool Overlaps(Rect o, float margin) =>
            xMin < o.xMax + margin && o.xMin < xMax + margin && yMin < o.yMax + margin && o.yMin < yMax + margin;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The nearest Rigidbody2D at or above the collider.</summary>
        internal Rigidbody2D Body => GetComponentInParent<Rigidbody2D>();
        internal abstract Rect Bounds { get; }

        internal Rect Box(float halfWidth, float halfHeight)
        {
            var r = new Rect { xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue };
            foreach (var (sx, sy) in new[] { (-1, -1), (-1, 1), (1, -1), (1, 1) })
            {
                var w = transform.TransformPoint(new Vector3(offset.x + sx * halfWidth, offset.y + sy * halfHeight, 0));
                r.xMin = Math.Min(r.xMin, w.x); r.xMax = Math.Max(r.xMax, w.x);
                r.yMin = Math.Min(r.yMin, w.y); r.yMax = Math.Max(r.yMax, w.y);
            }
            return r;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Rect Bounds => Box(size.x / 2, size.y / 2);
    }

    /// <summary>Treated as the box around the circle.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Rect Bounds => Box(radius, radius);
    }

    public class Collision2D
    {
        /// <summary>The other collider.</summary>
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>Every enabled collider of an active object that overlaps or touches the area.</summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            var area = new Rect { xMin = Math.Min(pointA.x, pointB.x), xMax = Math.Max(pointA.x, pointB.x),
                                  yMin = Math.Min(pointA.y, pointB.y), yMax = Math.Max(pointA.y, pointB.y) };
            return Host.Colliders().Where(c => c.Bounds.Overlaps(area, Host.Epsilon)).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Host.Colliders().Where(c =>
            {
                var b = c.Bounds;
                float dx = Math.Clamp(point.x, b.xMin, b.xMax) - point.x, dy = Math.Clamp(point.y, b.yMin, b.yMax) - point.y;
                return dx * dx + dy * dy <= radius * radius + Host.Epsilon;
            }).ToArray();
    }
}
