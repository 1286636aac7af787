// A stand-in for the Unity engine: objects, components, transforms, coroutines, the frame loop and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public virtual string name { get; set; }
        internal bool destroyed;

        // Unity's null: a destroyed object compares equal to null and is false.
        public static implicit operator bool( Object o ) => !ReferenceEquals( o, null ) && !o.destroyed;
        public static bool operator ==( Object a, Object b ) {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals( a, b );
        }
        public static bool operator !=( Object a, Object b ) => !( a == b );
        public override bool Equals( object o ) => ReferenceEquals( this, o );
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Scene().SelectMany( g => g.components ).OfType<T>().FirstOrDefault();

        public static void Destroy( Object o, float t = 0 ) => Engine.doomed.Add( ( o, Time.time + t ) );

        /// <summary>A deep copy of the object's hierarchy, put active into the scene.</summary>
        public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object {
            // Clones are made with MemberwiseClone, and only fields holding Objects, lists and
            // arrays are remapped. Other references, such as a Gradient, stay shared with the
            // original, whereas Unity's Instantiate copies serialized data.
            GameObject root = original as GameObject ?? ( (Component)(Object)original ).gameObject;
            var map = new Dictionary<Object, Object>();
            Collect( root, map );
            foreach ( var copy in map.Values ) Remap( copy, map );
            foreach ( var g in map.Values.OfType<GameObject>() ) Engine.objects.Add( g );
            var top = (GameObject)map[ root ];
            top.name = root.name + "(Clone)";
            top.prefab = false;
            top.transform.SetParent( null, false );
            top.transform.localPosition = position;
            top.transform.localRotation = rotation;
            return (T)map[ original ];
        }

        static void Collect( GameObject g, Dictionary<Object, Object> map ) {
            map[ g ] = (Object)g.MemberwiseClone();
            foreach ( var c in g.components ) {
                var copy = (Component)c.MemberwiseClone();
                if ( copy is MonoBehaviour m ) m.started = false;
                map[ c ] = copy;
            }
            foreach ( var child in g.transform.children ) Collect( child.gameObject, map );
        }

        // Fields that point into the copied hierarchy are pointed at the copy; lists and arrays are copied.
        static void Remap( Object copy, Dictionary<Object, Object> map ) {
            object Map( object v ) => v is Object o && map.TryGetValue( o, out var m ) ? m : v;
            for ( var t = copy.GetType(); t != typeof( Object ); t = t.BaseType ) {
                foreach ( var f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
                    object v = f.GetValue( copy );
                    if ( v is IList && ( v is Array || f.FieldType.IsGenericType ) ) {
                        var fresh = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance( f.FieldType, v );
                        for ( int i = 0; i < fresh.Count; i++ ) fresh[ i ] = Map( fresh[ i ] );
                        f.SetValue( copy, fresh );
                    } else {
                        f.SetValue( copy, Map( v ) );
                    }
                }
            }
        }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        internal bool prefab;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy );
        internal bool inScene {
            get {
                var t = transform;
                while ( t.parent != null ) t = t.parent;
                return !destroyed && !t.gameObject.prefab;
            }
        }

        public GameObject( string name ) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add( this );
        }

        /// <summary>
        /// This stub only sets the flag; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive( bool value ) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent( typeof( T ) );
        public Component AddComponent( Type type ) {
            foreach ( RequireComponent r in type.GetCustomAttributes( typeof( RequireComponent ), true ) ) {
                // Only the first type of a RequireComponent is added here; Unity adds all three
                // types the attribute can name.
                if ( GetComponent( r.m_Type0 ) == null ) AddComponent( r.m_Type0 );
            }
            var c = (Component)Activator.CreateInstance( type );
            c.gameObject = this;
            components.Add( c );
            // As Unity's serializer does, serialized lists and arrays start empty, not null.
            for ( var t = type; t != typeof( Component ); t = t.BaseType ) {
                foreach ( var f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
                    if ( ( f.IsPublic || f.IsDefined( typeof( SerializeField ) ) ) && f.GetValue( c ) == null ) {
                        if ( f.FieldType.IsArray ) f.SetValue( c, Array.CreateInstance( f.FieldType.GetElementType(), 0 ) );
                        else if ( f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof( List<> ) )
                            f.SetValue( c, Activator.CreateInstance( f.FieldType ) );
                    }
                }
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent( Type type ) => components.FirstOrDefault( type.IsInstanceOfType );

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag( string tag ) =>
            Engine.Scene().FirstOrDefault( g => g.tag == tag );
        public static GameObject[] FindGameObjectsWithTag( string tag ) =>
            Engine.Scene().Where( g => g.tag == tag ).ToArray();

        /// <summary>
        /// A message with no receiver does nothing here, whereas Unity's default SendMessage logs
        /// an error.
        /// </summary>
        public void SendMessage( string methodName, object value ) {
            foreach ( var b in components.OfType<MonoBehaviour>().ToList() ) Engine.Send( b, methodName, value );
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag( string tag ) => gameObject.tag == tag;
    }

    public class Behaviour : Component {
        bool on = true;
        public virtual bool enabled { get => on; set => on = value; }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;
        public Coroutine StartCoroutine( IEnumerator routine ) {
            var c = new Coroutine { owner = this, body = routine };
            if ( Engine.Advance( c ) ) Engine.routines.Add( c );
            return c;
        }
        public static void print( object message ) => Debug.Log( message );
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal int frame;
        internal float at;
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds( float seconds ) => this.seconds = seconds;
    }

    public class Transform : Component {
        Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Transform parent { get => parentT; set => SetParent( value ); }

        public void SetParent( Transform p, bool worldPositionStays = true ) {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentT?.children.Remove( this );
            parentT = p;
            p?.children.Add( this );
            if ( worldPositionStays ) {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 position {
            get => parentT is null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT is null ? value : Quaternion.Inverse( parentT.rotation ) * ( value - parentT.position );
        }
        public Quaternion rotation {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse( parentT.rotation ) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler( value ); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler( value ); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public void Rotate( float x, float y, float z ) => localRotation = localRotation * Quaternion.Euler( x, y, z );
        public void LookAt( Vector3 worldPosition, Vector3 worldUp ) =>
            rotation = Quaternion.LookRotation( worldPosition - position, worldUp );
        public Vector3 TransformDirection( Vector3 direction ) => rotation * direction;
    }

    /// <summary>
    /// The host's side of the stand-in: it registers the build list, loads scenes and steps frames of
    /// 0.02 s: Start, FixedUpdate, a physics step, Update, coroutines, then Destroy and scene loads.
    /// </summary>
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(Object o, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        public static List<(string name, Action build)> buildList = new List<(string, Action)>();
        internal static int activeScene = -1, pendingScene = -1;
        public static bool quitting;

        /// <summary>A GameObject kept outside the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab( string name ) => new GameObject( name ) { prefab = true };

        internal static IEnumerable<GameObject> Scene() => objects.Where( g => g.inScene && g.activeInHierarchy ).ToList();

        public static void Load( int index ) {
            foreach ( var g in objects.ToList() ) Kill( g );
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            Random.Reset();
            activeScene = index;
            buildList[ index ].build();
        }

        public static void Step() {
            Time.frameCount++;
            List<MonoBehaviour> Live() => Scene().SelectMany( g => g.components.OfType<MonoBehaviour>() ).ToList();
            // Step sends only Start, FixedUpdate and Update, with exactly one FixedUpdate per
            // frame. Unity also sends Awake, OnEnable and LateUpdate, and may run several or no
            // FixedUpdates in a frame.
            foreach ( var b in Live() ) {
                if ( !b.started && b.isActiveAndEnabled ) {
                    b.started = true;
                    Send( b, "Start" );
                }
            }
            foreach ( var b in Live() ) if ( b.started && b.isActiveAndEnabled ) Send( b, "FixedUpdate" );
            Physics.Step();
            foreach ( var b in Live() ) if ( b.started && b.isActiveAndEnabled ) Send( b, "Update" );
            // Times are compared to within half a frame, so float rounding never moves a wait by a frame.
            foreach ( var c in routines.ToList() ) {
                if ( !c.owner || !c.owner.gameObject.activeInHierarchy ) routines.Remove( c );
                else if ( c.frame < Time.frameCount && Time.time >= c.at - 0.01f && !Advance( c ) ) routines.Remove( c );
            }
            foreach ( var d in doomed.Where( d => d.at <= Time.time + 0.01f ).ToList() ) {
                doomed.Remove( d );
                Kill( d.o );
            }
            if ( pendingScene >= 0 ) {
                int i = pendingScene;
                pendingScene = -1;
                Load( i );
            }
        }

        internal static bool Advance( Coroutine c ) {
            try {
                if ( !c.body.MoveNext() ) return false;
            } catch ( Exception e ) {
                Debug.Log( e );
                return false;
            }
            c.frame = Time.frameCount;
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a nested
            // coroutine included, waits just one frame, whereas Unity waits for a nested coroutine
            // to finish.
            c.at = c.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }

        static void Kill( Object o ) {
            if ( !o ) return;
            if ( o is GameObject g ) {
                foreach ( var child in g.transform.children.ToList() ) Kill( child.gameObject );
                g.transform.parent?.children.Remove( g.transform );
                foreach ( var c in g.components ) c.destroyed = true;
                objects.Remove( g );
            } else if ( o is Component c ) {
                c.gameObject.components.Remove( c );
            }
            o.destroyed = true;
        }

        /// <summary>Calls a Unity message by name, private or public; an exception is logged, as Unity does.</summary>
        internal static void Send( Component target, string name, object arg = null ) {
            var key = ( target.GetType(), name );
            if ( !messages.TryGetValue( key, out var m ) ) {
                for ( var t = key.Item1; m == null && t != null; t = t.BaseType )
                    m = t.GetMethod( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
                messages[ key ] = m;
            }
            if ( m == null ) return;
            var p = m.GetParameters();
            object[] args = p.Length == 0 ? null
                : new[] { p[ 0 ].ParameterType.IsInstanceOfType( arg ) ? arg : Convert.ChangeType( arg, p[ 0 ].ParameterType ) };
            try {
                m.Invoke( target, args );
            } catch ( TargetInvocationException e ) {
                Debug.Log( e.InnerException );
            }
        }
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager {
        public static void LoadScene( int sceneBuildIndex ) => Engine.pendingScene = sceneBuildIndex;
        /// <summary>
        /// An unknown scene name gives -1, which Step treats as no load, so nothing happens; Unity
        /// logs an error instead.
        /// </summary>
        public static void LoadScene( string sceneName ) => Engine.pendingScene = Engine.buildList.FindIndex( s => s.name == sceneName );
        public static Scene GetActiveScene() =>
            new Scene { name = Engine.buildList[ Engine.activeScene ].name, buildIndex = Engine.activeScene };
    }
}
