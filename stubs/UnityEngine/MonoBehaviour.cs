// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): the host example calls its messages; nothing else runs them.
namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
    }
}
