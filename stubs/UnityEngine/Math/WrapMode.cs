// Stand-in for the Unity engine's WrapMode (UnityEngine): how an AnimationCurve or animation continues past its ends; written from the callers in src/.
namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }
}
