// Stand-in for XNA 3.1's math types (Microsoft.Xna.Framework), which no registry serves. The math
// is real: each member hands the work to System.Numerics, whose conventions (row vectors, right
// handed, the same quaternion order) are XNA's.
using System;
using N = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class MathHelper
    {
        public const float Pi = MathF.PI;
        public const float PiOver2 = MathF.PI / 2;
        public const float PiOver4 = MathF.PI / 4;
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 One { get { return new Vector3(1, 1, 1); } }
        public static Vector3 UnitX { get { return new Vector3(1, 0, 0); } }
        public static Vector3 UnitY { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 Left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }

        public float Length() { return ((N.Vector3)this).Length(); }
        public float LengthSquared() { return ((N.Vector3)this).LengthSquared(); }
        public void Normalize() { this = N.Vector3.Normalize(this); }

        public static Vector3 Cross(Vector3 a, Vector3 b) { return N.Vector3.Cross(a, b); }
        public static float Dot(Vector3 a, Vector3 b) { return N.Vector3.Dot(a, b); }
        public static Vector3 Transform(Vector3 v, Quaternion q) { return N.Vector3.Transform(v, q.q); }
        public static Vector3 TransformNormal(Vector3 v, Matrix m) { return N.Vector3.TransformNormal(v, m.m); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return (N.Vector3)a + (N.Vector3)b; }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return (N.Vector3)a - (N.Vector3)b; }
        public static Vector3 operator *(Vector3 v, float s) { return (N.Vector3)v * s; }

        public static implicit operator N.Vector3(Vector3 v) { return new N.Vector3(v.X, v.Y, v.Z); }
        public static implicit operator Vector3(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Internal here, so the quaternion's parts cannot be read, unlike XNA's Quaternion with
        /// its public X, Y, Z and W fields.
        /// </summary>
        internal N.Quaternion q;

        internal Quaternion(N.Quaternion value) { q = value; }

        public static Quaternion Identity { get { return new Quaternion(N.Quaternion.Identity); } }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            return new Quaternion(N.Quaternion.CreateFromAxisAngle(axis, angle));
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float amount)
        {
            return new Quaternion(N.Quaternion.Lerp(a.q, b.q, amount));
        }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float amount)
        {
            return new Quaternion(N.Quaternion.Slerp(a.q, b.q, amount));
        }
        public static Quaternion Inverse(Quaternion value) { return new Quaternion(N.Quaternion.Inverse(value.q)); }
        public static float Dot(Quaternion a, Quaternion b) { return N.Quaternion.Dot(a.q, b.q); }
        public void Normalize() { q = N.Quaternion.Normalize(q); }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.q * b.q); }
    }

    public struct Matrix
    {
        /// <summary>
        /// Internal as well; XNA's Matrix exposes its entries as public fields M11 to M44, which
        /// this stub lacks.
        /// </summary>
        internal N.Matrix4x4 m;

        Matrix(N.Matrix4x4 value) { m = value; }

        public static Matrix Identity { get { return new Matrix(N.Matrix4x4.Identity); } }

        /// <summary>
        /// Read only in this stub; XNA's Matrix.Translation can also be set.
        /// </summary>
        public Vector3 Translation { get { return m.Translation; } }

        public static Matrix CreateScale(Vector3 scale) { return new Matrix(N.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateTranslation(Vector3 position) { return new Matrix(N.Matrix4x4.CreateTranslation(position)); }
        public static Matrix CreateFromQuaternion(Quaternion rotation)
        {
            return new Matrix(N.Matrix4x4.CreateFromQuaternion(rotation.q));
        }
        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up)
        {
            return new Matrix(N.Matrix4x4.CreateLookAt(position, target, up));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far)
        {
            return new Matrix(N.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, near, far));
        }
        public static Matrix Invert(Matrix matrix)
        {
            N.Matrix4x4 result;
            N.Matrix4x4.Invert(matrix.m, out result);
            return new Matrix(result);
        }

        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            N.Vector3 s, t;
            N.Quaternion r;
            bool done = N.Matrix4x4.Decompose(m, out s, out r, out t);
            scale = s; rotation = new Quaternion(r); translation = t;
            return done;
        }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.m * b.m); }
    }
}
