using System;
using devDept.Eyeshot.Entities;
using devDept.Eyeshot.Labels;
using devDept.Geometry;

/// <summary>
/// 点
/// </summary>
public struct Vector3
{

    /// <summary>
    /// X座標
    /// </summary>
    public double X;

    /// <summary>
    /// Y座標
    /// </summary>
    public double Y;

    /// <summary>
    /// Z座標
    /// </summary>
    public double Z;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public Vector3(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>
    /// 大きさ
    /// </summary>
    public double Length()
    {
        // Euclidean length. Example: (3, 4, 0) gives 5.
        return Math.Sqrt(X * X + Y * Y + Z * Z);
    }

    /// <summary>
    /// 足す
    /// </summary>
    public static Vector3 operator +(Vector3 d1, Vector3 d2)
    {
        return new Vector3(d1.X + d2.X, d1.Y + d2.Y, d1.Z + d2.Z);
    }

    /// <summary>
    /// 引く
    /// </summary>
    public static Vector3 operator -(Vector3 d1, Vector3 d2)
    {
        return new Vector3(d1.X - d2.X, d1.Y - d2.Y, d1.Z - d2.Z);
    }

    /// <summary>
    /// 掛ける
    /// </summary>
    public static Vector3 operator *(Vector3 d, double k)
    {
        return new Vector3(d.X * k, d.Y * k, d.Z * k);
    }

    /// <summary>
    /// 外積
    /// </summary>
    public static Vector3 Cross(Vector3 d1, Vector3 d2)
    {
        // Right-handed cross product. Example: X axis × Y axis = (0, 0, 1).
        return new Vector3(d1.Y * d2.Z - d1.Z * d2.Y, d1.Z * d2.X - d1.X * d2.Z, d1.X * d2.Y - d1.Y * d2.X);
    }

    /// <summary>
    /// 正規化
    /// </summary>
    public static Vector3 Normalized(Vector3 d1)
    {
        double n = d1.Length();

        // A zero vector returns zero instead of dividing by zero, so callers must handle a zero
        // result.
        if (n == 0)
        {
            return new Vector3(0, 0, 0);
        }

        return new Vector3(d1.X / n, d1.Y / n, d1.Z / n);
    }
}
