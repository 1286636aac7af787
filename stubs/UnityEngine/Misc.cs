// A stand-in for the Unity engine: input fed by the host, time, cursor, logging, camera, animator, particles,
// renderer and material, UI, events, navigation and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum KeyCode {
        None, A, D, E, G, L, Q, S, U, W, Space, Tab, LeftShift, LeftControl,
        UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1
    }

    public static class Input {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static float mouseX, mouseY;

        /// <summary>The host sets the keys held and the mouse axes of the next frame.</summary>
        public static void Set( IEnumerable<KeyCode> keys, float mouseXAxis, float mouseYAxis ) {
            before = held;
            held = new HashSet<KeyCode>( keys );
            mouseX = mouseXAxis;
            mouseY = mouseYAxis;
        }

        public static bool GetKey( KeyCode key ) => held.Contains( key );
        public static bool GetKeyDown( KeyCode key ) => held.Contains( key ) && !before.Contains( key );
        public static bool GetKeyUp( KeyCode key ) => !held.Contains( key ) && before.Contains( key );
        public static bool GetKeyDown( string name ) => GetKeyDown( Enum.Parse<KeyCode>( name, true ) );

        public static float GetAxis( string axisName ) {
            float Key( KeyCode a, KeyCode b ) => GetKey( a ) || GetKey( b ) ? 1 : 0;
            switch ( axisName ) {
                // Keyboard axes jump straight to -1, 0 or 1 in this stub, unlike Unity, whose
                // default Horizontal and Vertical axes ramp toward the pressed value over several
                // frames.
                case "Horizontal": return Key( KeyCode.D, KeyCode.RightArrow ) - Key( KeyCode.A, KeyCode.LeftArrow );
                case "Vertical": return Key( KeyCode.W, KeyCode.UpArrow ) - Key( KeyCode.S, KeyCode.DownArrow );
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
                default: throw new ArgumentException( "Input Axis " + axisName + " is not setup." );
            }
        }
    }

    public static class Time {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// deltaTime is fixed at 0.02 s in this stub, unlike Unity, where it is the measured length
        /// of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => frameCount * 0.02f;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application {
        public static void Quit() => Engine.quitting = true;
    }

    public static class Debug {
        public static void Log( object message ) => Console.Error.WriteLine( message );
    }

    public static class Gizmos {
        public static Color color { get; set; }
        /// <summary>There is no renderer, so nothing is drawn.</summary>
        public static void DrawCube( Vector3 center, Vector3 size ) { }
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;
        public float aspect = 16f / 9;
        public static Camera main =>
            Engine.Scene().Where( g => g.tag == "MainCamera" ).Select( g => g.GetComponent<Camera>() ).FirstOrDefault( c => c && c.enabled );
        public Ray ViewportPointToRay( Vector3 position ) {
            float ty = MathF.Tan( fieldOfView * Mathf.Deg2Rad / 2 ), tx = ty * aspect;
            return new Ray( transform.position, transform.rotation * new Vector3( ( 2 * position.x - 1 ) * tx, ( 2 * position.y - 1 ) * ty, 1 ) );
        }
    }

    public class Animator : Behaviour {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool( string name, bool value ) => bools[ name ] = value;
        public bool GetBool( string name ) => bools.TryGetValue( name, out var v ) && v;
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material( Material source ) => floats = new Dictionary<string, float>( source.floats );
        public void SetFloat( string name, float value ) => floats[ name ] = value;
        public float GetFloat( string name ) => floats.TryGetValue( name, out var v ) ? v : 0;
    }

    public class Renderer : Component {
        Material own;
        public Material sharedMaterial;
        /// <summary>The renderer's own copy of its shared material.</summary>
        public Material material => own ??= new Material( sharedMaterial );
    }

    public class MeshRenderer : Renderer { }

    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
    public class RequireComponent : Attribute {
        public Type m_Type0;
        public RequireComponent( Type requiredComponent ) => m_Type0 = requiredComponent;
    }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute( string header ) { } }
    public class RangeAttribute : Attribute { public RangeAttribute( float min, float max ) { } }
    public class SpaceAttribute : Attribute { }
    public class AddComponentMenu : Attribute { public AddComponentMenu( string menuName ) { } }
}

namespace UnityEngine.AI {
    public struct NavMeshHit {
        public Vector3 position;
    }

    public static class NavMesh {
        /// <summary>The one flat walkable area, set by the scene: its x and z extent at the height of its centre.</summary>
        public static Bounds area;

        /// <summary>
        /// areaMask is ignored in this stub, unlike Unity, which samples only the areas the mask
        /// names.
        /// </summary>
        public static bool SamplePosition( Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask ) {
            hit = new NavMeshHit();
            Vector3 nearest = area.ClosestPoint( sourcePosition );
            if ( ( nearest - sourcePosition ).magnitude > maxDistance ) return false;
            hit.position = nearest;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour {
        public float speed = 3.5f;
        public float baseOffset;
        public bool isStopped;
        /// <summary>
        /// pathPending is always false in this stub, unlike Unity, where it stays true while a path
        /// is still being computed.
        /// </summary>
        public bool pathPending => false;
        bool hasPath;
        Vector3 target;

        // Turning an agent back on starts it afresh, with no path and not stopped.
        public override bool enabled {
            get => base.enabled;
            set {
                if ( value && !base.enabled ) {
                    isStopped = false;
                    hasPath = false;
                }
                base.enabled = value;
            }
        }
        public Vector3 destination { get => target; set => SetDestination( value ); }
        public bool SetDestination( Vector3 point ) {
            if ( !enabled ) return false;
            target = point;
            hasPath = true;
            return true;
        }
        public float remainingDistance => hasPath ? Flat( target - transform.position ).magnitude : 0;
        static Vector3 Flat( Vector3 v ) => new Vector3( v.x, 0, v.z );

        /// <summary>
        /// The agent moves in a straight line at full speed, with no acceleration, turning or
        /// obstacle avoidance, unlike a Unity agent, which follows a computed path and accelerates.
        /// </summary>
        internal void Move( float dt ) {
            if ( isStopped ) return;
            Vector3 p = transform.position;
            if ( hasPath ) {
                Vector3 to = Flat( target - p );
                p += to.magnitude <= speed * dt ? to : to.normalized * speed * dt;
            }
            p.y = NavMesh.area.center.y + baseOffset;
            transform.position = p;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Color color = new Color( 1, 1, 1 );
    }

    public class Slider : Behaviour {
        public float minValue;
        public float maxValue = 1;
        float current;
        /// <summary>Kept between minValue and maxValue.</summary>
        public float value { get => current; set => current = Mathf.Clamp( value, minValue, maxValue ); }
        public float normalizedValue => maxValue == minValue ? 0 : ( current - minValue ) / ( maxValue - minValue );
    }

    public class Button : Behaviour {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>( T0 arg0 );

    public class UnityEvent {
        UnityAction calls;
        public void AddListener( UnityAction call ) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : Behaviour { }
}
