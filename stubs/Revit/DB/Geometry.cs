// Stand-in for the Revit API (Autodesk.Revit.DB), the host program: points, vectors, lines and link ids.
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public bool IsZeroLength() => GetLength() < 1e-9;
        public bool IsUnitLength() => Math.Abs(GetLength() - 1) < 1e-9;

        public XYZ Normalize()
        {
            double length = GetLength();
            return length < 1e-12 ? Zero : new XYZ(X / length, Y / length, Z / length);
        }

        public double DotProduct(XYZ other) => X * other.X + Y * other.Y + Z * other.Z;

        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);

        public double DistanceTo(XYZ other) => (this - other).GetLength();

        public XYZ Add(XYZ other) => this + other;
        public XYZ Subtract(XYZ other) => this - other;
        public XYZ Multiply(double value) => this * value;
        public XYZ Negate() => this * -1;

        /// <summary>Angle in radians between 0 and PI.</summary>
        public double AngleTo(XYZ other)
        {
            double lengths = GetLength() * other.GetLength();
            if (lengths < 1e-12) return 0;
            double cos = Math.Max(-1, Math.Min(1, DotProduct(other) / lengths));
            return Math.Acos(cos);
        }

        /// <summary>Counter-clockwise angle, seen against the normal, from this vector to the other projected on the plane: 0 to 2 PI.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = this - n * DotProduct(n);
            XYZ b = right - n * right.DotProduct(n);
            double angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public bool IsAlmostEqualTo(XYZ other) => IsAlmostEqualTo(other, 1e-9);
        public bool IsAlmostEqualTo(XYZ other, double tolerance) => DistanceTo(other) <= tolerance;

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double v) => new XYZ(a.X * v, a.Y * v, a.Z * v);
        public static XYZ operator *(double v, XYZ a) => a * v;
        public static XYZ operator /(XYZ a, double v) => new XYZ(a.X / v, a.Y / v, a.Z / v);

        public override string ToString() =>
            string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000}, {2:0.000000000})", X, Y, Z);
    }

    public abstract class GeometryObject { }

    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
        public abstract double Length { get; }
        public virtual bool IsBound => true;
        public double ApproximateLength => Length;
    }

    public class Line : Curve
    {
        private readonly XYZ _start;
        private readonly XYZ _end;

        private Line(XYZ start, XYZ end)
        {
            _start = start;
            _end = end;
        }

        public static Line CreateBound(XYZ start, XYZ end)
        {
            // This stub rejects only points closer than 1e-9, while Revit also throws for lines
            // shorter than its short-curve tolerance.
            if (start.DistanceTo(end) < 1e-9) throw new ArgumentException("The points are too close to make a line.");
            return new Line(start, end);
        }

        public override XYZ GetEndPoint(int index)
        {
            if (index == 0) return _start;
            if (index == 1) return _end;
            throw new ArgumentOutOfRangeException(nameof(index));
        }

        public override double Length => _start.DistanceTo(_end);
        public XYZ Origin => _start;
        public XYZ Direction => (_end - _start).Normalize();
    }

    /// <summary>An element id that may point into a linked document.</summary>
    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId)
        {
            HostElementId = hostElementId;
            LinkInstanceId = ElementId.InvalidElementId;
            LinkedElementId = ElementId.InvalidElementId;
        }

        public LinkElementId(ElementId linkInstanceId, ElementId linkedElementId)
        {
            HostElementId = ElementId.InvalidElementId;
            LinkInstanceId = linkInstanceId;
            LinkedElementId = linkedElementId;
        }

        public ElementId HostElementId { get; }
        public ElementId LinkInstanceId { get; }
        public ElementId LinkedElementId { get; }
    }
}
