// Stand-in for the Unity engine (UnityEngine.Quaternion): a rotation. ISpriteDrawer names it as a parameter type;
// nothing here rotates, so it holds nothing.
namespace UnityEngine
{
    public struct Quaternion
    {
    }
}
