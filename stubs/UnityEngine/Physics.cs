// A stand-in for the Unity engine: rigid bodies, box and capsule colliders, one physics step a frame, and queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine {
    public enum ForceMode { Force, Impulse }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    [Flags]
    public enum RigidbodyConstraints {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class PhysicMaterial : Object { }

    public class Rigidbody : Component {
        public float mass = 1;
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public void AddForce( Vector3 force, ForceMode mode ) =>
            velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        internal bool Free( int axis ) => ( constraints & (RigidbodyConstraints)( 2 << axis ) ) == 0;
    }

    public abstract class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The world box; rotation is ignored.</summary>
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody {
            get {
                for ( var t = transform; t != null; t = t.parent ) {
                    var body = t.GetComponent<Rigidbody>();
                    if ( body ) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds( transform.position + center, size );
    }

    public class CapsuleCollider : Collider {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public override Bounds bounds =>
            new Bounds( transform.position + center, new Vector3( 2 * radius, Math.Max( height, 2 * radius ), 2 * radius ) );
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3( 0, -9.81f, 0 );
        static readonly bool[,] ignored = new bool[ 32, 32 ];
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision( int layer1, int layer2, bool ignore ) =>
            ignored[ layer1, layer2 ] = ignored[ layer2, layer1 ] = ignore;
        static bool Ignored( Collider a, Collider b ) => ignored[ a.gameObject.layer, b.gameObject.layer ];

        static List<Collider> All() =>
            Engine.Scene().SelectMany( g => g.components.OfType<Collider>() ).Where( c => c.enabled ).ToList();

        /// <summary>
        /// Agents move, then bodies fall and move on their free axes and are pushed out of solid colliders
        /// without a body; new overlaps that involve a trigger and a body send OnTriggerEnter to both.
        /// </summary>
        internal static void Step() {
            float dt = Time.fixedDeltaTime;
            var scene = Engine.Scene();
            foreach ( var agent in scene.SelectMany( g => g.components.OfType<NavMeshAgent>() ).Where( a => a.enabled ) ) agent.Move( dt );
            var cols = All();
            var body = cols.ToDictionary( c => c, c => c.attachedRigidbody );
            foreach ( var rb in scene.SelectMany( g => g.components.OfType<Rigidbody>() ).Where( b => !b.isKinematic ) ) {
                Vector3 v = rb.velocity + ( rb.useGravity ? gravity * dt : Vector3.zero );
                for ( int k = 0; k < 3; k++ ) if ( !rb.Free( k ) ) v[ k ] = 0;
                rb.velocity = v;
                rb.transform.position += v * dt;
                // Bodies are only pushed out of colliders that have no body, so two bodies pass
                // through each other in this stub, unlike Unity, which resolves collisions between
                // bodies.
                foreach ( var mine in cols.Where( c => !c.isTrigger && body[ c ] == rb ) )
                    foreach ( var wall in cols.Where( c => !c.isTrigger && body[ c ] == null && !Ignored( mine, c ) ) )
                        PushOut( rb, mine.bounds, wall.bounds );
            }
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for ( int i = 0; i < cols.Count; i++ ) {
                for ( int j = i + 1; j < cols.Count; j++ ) {
                    Collider a = cols[ i ], b = cols[ j ];
                    if ( !( a.isTrigger || b.isTrigger ) || body[ a ] == null && body[ b ] == null || Ignored( a, b )
                        || !a.bounds.Intersects( b.bounds ) ) continue;
                    now.Add( ( a, b ) );
                    if ( !touching.Contains( ( a, b ) ) ) entered.Add( ( a, b ) );
                }
            }
            touching = now;
            foreach ( var (a, b) in entered ) {
                foreach ( var (self, other) in new[] { ( a, b ), ( b, a ) } ) {
                    if ( !self.gameObject.activeInHierarchy ) continue;
                    // Only OnTriggerEnter is sent in this stub; Unity also sends OnTriggerStay,
                    // OnTriggerExit and the OnCollision messages.
                    foreach ( var m in self.gameObject.components.OfType<MonoBehaviour>().ToList() ) Engine.Send( m, "OnTriggerEnter", other );
                }
            }
        }

        // Along the free axis of least overlap, losing the velocity along it.
        static void PushOut( Rigidbody rb, Bounds a, Bounds b ) {
            var depth = Vector3.zero;
            for ( int k = 0; k < 3; k++ ) {
                float up = b.max[ k ] - a.min[ k ], down = a.max[ k ] - b.min[ k ];
                if ( up <= 0 || down <= 0 ) return;
                depth[ k ] = up < down ? up : -down;
            }
            int axis = -1;
            for ( int k = 0; k < 3; k++ )
                if ( rb.Free( k ) && ( axis < 0 || Math.Abs( depth[ k ] ) < Math.Abs( depth[ axis ] ) ) ) axis = k;
            if ( axis < 0 ) return;
            var push = Vector3.zero;
            push[ axis ] = depth[ axis ];
            rb.transform.position += push;
            var v = rb.velocity;
            v[ axis ] = 0;
            rb.velocity = v;
        }

        public static Collider[] OverlapSphere( Vector3 position, float radius ) =>
            All().Where( c => ( c.bounds.ClosestPoint( position ) - position ).sqrMagnitude <= radius * radius ).ToArray();

        public static Collider[] OverlapBox( Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction ) {
            // orientation is ignored in this stub, unlike Unity, which tests a box turned by it.
            var box = new Bounds( center, halfExtents * 2 );
            return All().Where( c => ( layerMask & ( 1 << c.gameObject.layer ) ) != 0
                && !( c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore )
                && c.bounds.Intersects( box ) ).ToArray();
        }

        /// <summary>
        /// Every layer can be hit in this stub, unlike Unity, whose default mask for this overload
        /// leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast( Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance ) =>
            Cast( origin, direction, 0, maxDistance, out hitInfo );

        public static bool SphereCast( Ray ray, float radius, out RaycastHit hitInfo, float maxDistance ) =>
            Cast( ray.origin, ray.direction, radius, maxDistance, out hitInfo );

        // The nearest box, widened by radius, that the ray enters within maxDistance; one holding the origin is skipped.
        static bool Cast( Vector3 o, Vector3 d, float radius, float maxDistance, out RaycastHit hit ) {
            hit = default;
            d = d.normalized;
            bool found = false;
            foreach ( var c in All() ) {
                var b = c.bounds;
                // A sphere cast is modelled by widening the box on every axis, so near a box's
                // corners it can report hits where Unity's swept sphere would miss.
                b.size += Vector3.one * 2 * radius;
                if ( b.Contains( o ) ) continue;
                float near = 0, far = maxDistance;
                for ( int k = 0; k < 3; k++ ) {
                    if ( Math.Abs( d[ k ] ) < 1e-9f ) {
                        if ( o[ k ] < b.min[ k ] || o[ k ] > b.max[ k ] ) far = -1;
                    } else {
                        float t1 = ( b.min[ k ] - o[ k ] ) / d[ k ], t2 = ( b.max[ k ] - o[ k ] ) / d[ k ];
                        near = Math.Max( near, Math.Min( t1, t2 ) );
                        far = Math.Min( far, Math.Max( t1, t2 ) );
                    }
                }
                if ( near <= far ) {
                    maxDistance = near;
                    hit = new RaycastHit { collider = c, point = o + d * near, distance = near };
                    found = true;
                }
            }
            return found;
        }
    }
}
