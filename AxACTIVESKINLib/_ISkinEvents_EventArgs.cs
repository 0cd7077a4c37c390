/*
 * Plain data classes, one per _ISkinEvents event that carries arguments, with no constructor or
 * logic. A handler reads the public fields directly, and any field left unset keeps its default
 * (null or 0).
 */
namespace AxACTIVESKINLib
{
    /// <summary>
    /// The event-argument classes of the _ISkinEvents_*EventHandler delegates: one public field per
    /// COM event parameter, named after it.
    /// </summary>
    public class _ISkinEvents_ClickEvent
    {
        public ACTIVESKINLib.ISkinObject source;
    }

    public class _ISkinEvents_DblClickEvent
    {
        public ACTIVESKINLib.ISkinObject source;
    }

    public class _ISkinEvents_MouseDownEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        /// <summary>
        /// Which mouse button, as ACTIVESKINLib's SkinMouse; the MouseMove class has the position
        /// but no button.
        /// </summary>
        public ACTIVESKINLib.SkinMouse button;
        public int x;
        public int y;
    }

    public class _ISkinEvents_MouseInEvent
    {
        public ACTIVESKINLib.ISkinObject source;
    }

    public class _ISkinEvents_MouseMoveEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        public int x;
        public int y;
    }

    public class _ISkinEvents_MouseOutEvent
    {
        public ACTIVESKINLib.ISkinObject source;
    }

    public class _ISkinEvents_MouseUpEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        public ACTIVESKINLib.SkinMouse button;
        public int x;
        public int y;
    }

    public class _ISkinEvents_RenderEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        /// <summary>
        /// The SkinImage coclass interface, handed over together with positionX and positionY.
        /// </summary>
        public ACTIVESKINLib.SkinImage screenBuffer;
        public int positionX;
        public int positionY;
    }

    public class _ISkinEvents_ScrollEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        /// <summary>
        /// Scroll and ScrollTrack carry the same two fields but stay separate classes, one per
        /// delegate.
        /// </summary>
        public int newPos;
    }

    public class _ISkinEvents_ScrollTrackEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        public int newPos;
    }

    public class _ISkinEvents_SkinEventEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        /// <summary>
        /// A SkinEvent handler tells its events apart by this free string, not by type.
        /// </summary>
        public string eventName;
    }

    public class _ISkinEvents_SkinTimerEvent
    {
        public ACTIVESKINLib.ISkinObject source;
        /// <summary>
        /// Kept as a plain int, like passedTime; nothing here converts or checks either value.
        /// </summary>
        public int sourceHWND;
        public int passedTime;
    }
}
