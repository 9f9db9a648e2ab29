// Stand-in for Steamworks (the Steam client API): callbacks register but never fire, since no Steam client runs.
namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate( T param );

        public static Callback<T> Create( DispatchDelegate func ) { return new Callback<T>(); }
    }
}
