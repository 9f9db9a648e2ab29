// Stand-in for the Unity engine (UnityEngine.Object and Component): plain holders; Destroy does nothing.
namespace UnityEngine
{
    public class Object
    {
        public static void Destroy( Object obj ) { }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
    }
}
