// Stand-in for the Unity engine (UnityEngine.GameObject and Transform): holds components and a position; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        public readonly Transform transform;
        private readonly List<Component> components = new List<Component>();

        public GameObject()
        {
            this.transform = this.AddComponent<Transform>();
        }

        public GameObject( string name ) : this() { }

        /// <summary>The engine's old shortcut to the AudioSource on this object (null when it has none).</summary>
        public AudioSource audio { get { return this.GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            this.components.Add( component );
            return component;
        }

        private T GetComponent<T>() where T : Component
        {
            foreach ( Component component in this.components )
                if ( component is T )
                    return (T)component;
            return null;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }
}
