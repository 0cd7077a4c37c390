/*
 * Declares one delegate type per event of the _ISkinEvents interface, from Click to SkinTimer.
 * Each delegate takes the sender plus an argument object whose class is named after the same
 * event, so a handler's signature follows directly from the event's name.
 */
namespace AxACTIVESKINLib
{
    /// <summary>
    /// A handler for Click receives an _ISkinEvents_ClickEvent; the same naming pattern holds for
    /// every delegate below.
    /// </summary>
    public delegate void _ISkinEvents_ClickEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_ClickEvent e);
    public delegate void _ISkinEvents_DblClickEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_DblClickEvent e);
    public delegate void _ISkinEvents_MouseDownEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_MouseDownEvent e);
    /// <summary>
    /// MouseIn and MouseOut each have their own delegate and argument type, separate from
    /// MouseMove.
    /// </summary>
    public delegate void _ISkinEvents_MouseInEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_MouseInEvent e);
    public delegate void _ISkinEvents_MouseMoveEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_MouseMoveEvent e);
    public delegate void _ISkinEvents_MouseOutEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_MouseOutEvent e);
    public delegate void _ISkinEvents_MouseUpEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_MouseUpEvent e);
    public delegate void _ISkinEvents_RenderEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_RenderEvent e);
    public delegate void _ISkinEvents_ScrollEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_ScrollEvent e);
    /// <summary>
    /// ScrollTrack has its own delegate and argument class, separate from Scroll.
    /// </summary>
    public delegate void _ISkinEvents_ScrollTrackEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_ScrollTrackEvent e);
    public delegate void _ISkinEvents_SkinEventEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_SkinEventEvent e);
    public delegate void _ISkinEvents_SkinTimerEventHandler(object sender, AxACTIVESKINLib._ISkinEvents_SkinTimerEvent e);
}
