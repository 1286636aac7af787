// A stand-in for the Unity engine: vectors, rotations and the small value types the scripts use.
using System;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;
        public Vector3( float x, float y, float z = 0 ) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3( 0, 0, 0 );
        public static Vector3 one => new Vector3( 1, 1, 1 );
        public static Vector3 up => new Vector3( 0, 1, 0 );
        public static Vector3 down => new Vector3( 0, -1, 0 );
        public static Vector3 forward => new Vector3( 0, 0, 1 );
        public static Vector3 right => new Vector3( 1, 0, 0 );
        public float this[ int i ] {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if ( i == 0 ) x = value; else if ( i == 1 ) y = value; else z = value; }
        }
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt( sqrMagnitude );
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +( Vector3 a, Vector3 b ) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
        public static Vector3 operator -( Vector3 a, Vector3 b ) => new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
        public static Vector3 operator -( Vector3 a ) => new Vector3( -a.x, -a.y, -a.z );
        public static Vector3 operator *( Vector3 a, float d ) => new Vector3( a.x * d, a.y * d, a.z * d );
        public static Vector3 operator *( float d, Vector3 a ) => a * d;
        public static Vector3 operator /( Vector3 a, float d ) => new Vector3( a.x / d, a.y / d, a.z / d );
        public static bool operator ==( Vector3 a, Vector3 b ) => ( a - b ).sqrMagnitude < 9.99999944E-11f;
        public static bool operator !=( Vector3 a, Vector3 b ) => !( a == b );
        public override bool Equals( object o ) => o is Vector3 v && v == this;
        public override int GetHashCode() => HashCode.Combine( x, y, z );
        public static float Dot( Vector3 a, Vector3 b ) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross( Vector3 a, Vector3 b ) =>
            new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );
        public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) => a + ( b - a ) * Mathf.Clamp01( t );
        public static Vector3 MoveTowards( Vector3 current, Vector3 target, float maxDistanceDelta ) {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
        }
        public static float Angle( Vector3 from, Vector3 to ) {
            float den = MathF.Sqrt( from.sqrMagnitude * to.sqrMagnitude );
            return den < 1e-15f ? 0 : MathF.Acos( Mathf.Clamp( Dot( from, to ) / den, -1, 1 ) ) * Mathf.Rad2Deg;
        }
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion {
        public float x, y, z, w;
        public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion( 0, 0, 0, 1 );

        static Quaternion Axis( Vector3 a, float deg ) {
            float h = deg * Mathf.Deg2Rad / 2, s = MathF.Sin( h );
            return new Quaternion( a.x * s, a.y * s, a.z * s, MathF.Cos( h ) );
        }
        // Unity's order: z first, then x, then y.
        public static Quaternion Euler( float x, float y, float z ) =>
            Axis( Vector3.up, y ) * Axis( Vector3.right, x ) * Axis( Vector3.forward, z );
        public static Quaternion Euler( Vector3 e ) => Euler( e.x, e.y, e.z );

        public Vector3 eulerAngles {
            get {
                float sx = Mathf.Clamp( 2 * ( w * x - y * z ), -1, 1 );
                float ex = MathF.Asin( sx ), ey, ez;
                if ( MathF.Abs( sx ) < 0.99999f ) {
                    ey = MathF.Atan2( 2 * ( x * z + w * y ), 1 - 2 * ( x * x + y * y ) );
                    ez = MathF.Atan2( 2 * ( x * y + w * z ), 1 - 2 * ( x * x + z * z ) );
                } else {
                    ey = MathF.Atan2( -2 * ( x * z - w * y ), 1 - 2 * ( y * y + z * z ) );
                    ez = 0;
                }
                return new Vector3( Wrap( ex ), Wrap( ey ), Wrap( ez ) );
            }
        }
        static float Wrap( float rad ) {
            float d = rad * Mathf.Rad2Deg % 360;
            return d < 0 ? d + 360 : d >= 360 ? 0 : d;
        }

        public static Quaternion LookRotation( Vector3 forward, Vector3 upwards ) {
            Vector3 f = forward.normalized;
            // A zero forward gives identity silently here, whereas Unity also logs that the look
            // rotation viewing vector is zero.
            if ( f == Vector3.zero ) return identity;
            Vector3 r = Vector3.Cross( upwards, f ).normalized;
            if ( r == Vector3.zero ) r = Vector3.Cross( MathF.Abs( f.y ) < 0.9f ? Vector3.up : Vector3.right, f ).normalized;
            Vector3 u = Vector3.Cross( f, r );
            // The columns r, u, f form the rotation matrix.
            float t = r.x + u.y + f.z;
            if ( t > 0 ) {
                float s = MathF.Sqrt( t + 1 ) * 2;
                return new Quaternion( ( u.z - f.y ) / s, ( f.x - r.z ) / s, ( r.y - u.x ) / s, s / 4 );
            }
            if ( r.x > u.y && r.x > f.z ) {
                float s = MathF.Sqrt( 1 + r.x - u.y - f.z ) * 2;
                return new Quaternion( s / 4, ( r.y + u.x ) / s, ( f.x + r.z ) / s, ( u.z - f.y ) / s );
            }
            if ( u.y > f.z ) {
                float s = MathF.Sqrt( 1 + u.y - r.x - f.z ) * 2;
                return new Quaternion( ( r.y + u.x ) / s, s / 4, ( u.z + f.y ) / s, ( f.x - r.z ) / s );
            }
            float s2 = MathF.Sqrt( 1 + f.z - r.x - u.y ) * 2;
            return new Quaternion( ( f.x + r.z ) / s2, ( u.z + f.y ) / s2, s2 / 4, ( r.y - u.x ) / s2 );
        }
        public static Quaternion LookRotation( Vector3 forward ) => LookRotation( forward, Vector3.up );

        public static Quaternion Lerp( Quaternion a, Quaternion b, float t ) {
            t = Mathf.Clamp01( t );
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            var q = new Quaternion( a.x + ( sign * b.x - a.x ) * t, a.y + ( sign * b.y - a.y ) * t,
                a.z + ( sign * b.z - a.z ) * t, a.w + ( sign * b.w - a.w ) * t );
            float m = MathF.Sqrt( q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w );
            return new Quaternion( q.x / m, q.y / m, q.z / m, q.w / m );
        }
        public static Quaternion Inverse( Quaternion q ) => new Quaternion( -q.x, -q.y, -q.z, q.w );
        public static Quaternion operator *( Quaternion a, Quaternion b ) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
        public static Vector3 operator *( Quaternion q, Vector3 v ) {
            var r = q * new Quaternion( v.x, v.y, v.z, 0 ) * Inverse( q );
            return new Vector3( r.x, r.y, r.z );
        }
    }

    public static class Mathf {
        public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
        public static float Sin( float f ) => MathF.Sin( f );
        public static float Cos( float f ) => MathF.Cos( f );
        public static float Clamp( float v, float min, float max ) => v < min ? min : v > max ? max : v;
        public static float Clamp01( float v ) => Clamp( v, 0, 1 );
        public static float MoveTowards( float current, float target, float maxDelta ) =>
            MathF.Abs( target - current ) <= maxDelta ? target : current + MathF.Sign( target - current ) * maxDelta;
        public static float LerpAngle( float a, float b, float t ) {
            float d = ( ( b - a ) % 360 + 360 ) % 360;
            if ( d > 180 ) d -= 360;
            return a + d * Clamp01( t );
        }
    }

    /// <summary>A fixed seed, set again at each scene load, so that runs repeat.</summary>
    public static class Random {
        static System.Random rng = new System.Random( 1 );
        internal static void Reset() => rng = new System.Random( 1 );
        /// <summary>
        /// NextDouble never returns 1, so value stays below 1 and Range never reaches max. Unity's
        /// value and float Range include both ends.
        /// </summary>
        public static float value => (float)rng.NextDouble();
        public static float Range( float min, float max ) => min + value * ( max - min );
        public static Vector3 insideUnitSphere {
            get {
                while ( true ) {
                    var v = new Vector3( Range( -1, 1 ), Range( -1, 1 ), Range( -1, 1 ) );
                    if ( v.sqrMagnitude <= 1 ) return v;
                }
            }
        }
    }

    public struct Color {
        public float r, g, b, a;
        public Color( float r, float g, float b, float a = 1 ) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color( 1, 0, 0 );
        public static Color green => new Color( 0, 1, 0 );
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }
    public struct GradientColorKey {
        public Color color; public float time;
        public GradientColorKey( Color color, float time ) { this.color = color; this.time = time; }
    }
    public struct GradientAlphaKey {
        public float alpha, time;
        public GradientAlphaKey( float alpha, float time ) { this.alpha = alpha; this.time = time; }
    }
    public class Gradient {
        GradientColorKey[] colors = { new GradientColorKey( new Color( 1, 1, 1 ), 0 ) };
        GradientAlphaKey[] alphas = { new GradientAlphaKey( 1, 0 ) };
        public void SetKeys( GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys ) { colors = colorKeys; alphas = alphaKeys; }
        public Color Evaluate( float t ) {
            Color c = Key( colors.Length, i => colors[ i ].time, i => colors[ i ].color, t );
            c.a = Key( alphas.Length, i => alphas[ i ].time, i => new Color( alphas[ i ].alpha, 0, 0 ), t ).r;
            return c;
        }
        static Color Key( int n, Func<int, float> time, Func<int, Color> val, float t ) {
            for ( int i = 1; i < n; i++ ) {
                if ( t < time( i ) ) {
                    float f = Mathf.Clamp01( ( t - time( i - 1 ) ) / ( time( i ) - time( i - 1 ) ) );
                    Color a = val( i - 1 ), b = val( i );
                    return new Color( a.r + ( b.r - a.r ) * f, a.g + ( b.g - a.g ) * f, a.b + ( b.b - a.b ) * f, a.a + ( b.a - a.a ) * f );
                }
            }
            return val( n - 1 );
        }
    }

    public struct Bounds {
        public Vector3 center, size;
        public Bounds( Vector3 center, Vector3 size ) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects( Bounds o ) => min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y
            && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        public bool Contains( Vector3 p ) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y
            && p.z >= min.z && p.z <= max.z;
        public Vector3 ClosestPoint( Vector3 p ) => new Vector3( Mathf.Clamp( p.x, min.x, max.x ),
            Mathf.Clamp( p.y, min.y, max.y ), Mathf.Clamp( p.z, min.z, max.z ) );
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray( Vector3 origin, Vector3 direction ) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int( LayerMask m ) => m.value;
        public static implicit operator LayerMask( int v ) => new LayerMask { value = v };
    }
}
