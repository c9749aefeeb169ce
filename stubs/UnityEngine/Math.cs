/*
 * Stand-in for the Unity engine: vectors, colours, bounds and layer masks.
 */
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);

        public Vector2 normalized
        {
            get
            {
                float length = MathF.Sqrt(x * x + y * y);
                return length > 1e-5f ? new Vector2(x / length, y / length) : zero;
            }
        }

        // The vector turned a quarter counter-clockwise.
        public static Vector2 Perpendicular(Vector2 direction)
        {
            return new Vector2(-direction.y, direction.x);
        }

        // The angle in degrees between two directions, from 0 to 180.
        public static float Angle(Vector2 from, Vector2 to)
        {
            float cos = Dot(from.normalized, to.normalized);
            return MathF.Acos(Math.Clamp(cos, -1f, 1f)) * 180 / MathF.PI;
        }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 way = target - current;
            float length = MathF.Sqrt(Dot(way, way));
            return length <= maxDistanceDelta ? target : current + way * (maxDistanceDelta / length);
        }

        /// <summary>
        /// Internal here, while Unity's Vector2.Dot is public.
        /// </summary>
        internal static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        // A critically damped spring from current toward target over Time.deltaTime: the exact
        // solution of x'' = -2wx' - w^2 x with w = 2 / smoothTime.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // Unlike Unity's, this SmoothDamp takes no maxSpeed or deltaTime argument and always
            // uses Time.deltaTime.
            float omega = 2 / smoothTime, dt = Time.deltaTime, decay = MathF.Exp(-omega * dt);
            Vector3 change = current - target;
            Vector3 push = (currentVelocity + change * omega) * dt;
            currentVelocity = (currentVelocity - push * omega) * decay;
            return target + (change + push) * decay;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static class Mathf
    {
        public static float Abs(float f) => MathF.Abs(f);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Bounds
    {
        public Vector3 center, extents;

        public Bounds(Vector3 center, Vector3 extents)
        {
            this.center = center;
            this.extents = extents;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
