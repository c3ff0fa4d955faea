// Stand-in for the Unity engine (not Unity itself): 2D transforms and the math types the scripts use.
// Only z angles matter; a child turns and moves with its parent, about the parent's position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Vector3 worldPosition;
        private Transform parentTransform;
        internal float angle;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Colliders here read only this local scale and not a parent's, whereas Unity sizes them
        /// by the combined world scale.
        /// </summary>
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position { get => worldPosition; set => Move(value - worldPosition); }

        public Quaternion rotation { get => Quaternion.Euler(0f, 0f, angle); set => Turn(value.z - angle, worldPosition); }

        public Vector3 up {
            get {
                double radians = angle * Math.PI / 180;
                return new Vector3((float)-Math.Sin(radians), (float)Math.Cos(radians));
            }
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>
        /// The child keeps its place in the world, as Unity's default does.
        /// </summary>
        public void SetParent(Transform newParent) {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// x and y are ignored here, whereas Unity's Rotate turns about all three axes.
        /// </summary>
        public void Rotate(float x, float y, float z) {
            Turn(z, worldPosition);
        }

        internal static Vector2 Turned(Vector2 offset, float degrees) {
            double radians = degrees * Math.PI / 180;
            return new Vector2((float)(offset.x * Math.Cos(radians) - offset.y * Math.Sin(radians)),
                (float)(offset.x * Math.Sin(radians) + offset.y * Math.Cos(radians)));
        }

        private void Move(Vector3 delta) {
            worldPosition = worldPosition + delta;
            foreach (var child in children) {
                child.Move(delta);
            }
        }

        private void Turn(float degrees, Vector3 pivot) {
            angle += degrees;
            worldPosition = (Vector2)pivot + Turned(worldPosition - pivot, degrees);
            foreach (var child in children) {
                child.Turn(degrees, pivot);
            }
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public Vector2 normalized {
            get {
                float length = (float)Math.Sqrt(x * x + y * y);
                return length > 1e-5f ? new Vector2(x / length, y / length) : new Vector2(0f, 0f);
            }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        internal float z;

        /// <summary>
        /// Keeps only z and drops x and y, whereas Unity's Euler builds a full three-axis rotation.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f) => Math.Abs(f);

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }
}
