/*
 * Receives calls through the _ISkinEvents interface and relays each one to a matching public
 * delegate field, passing its arguments through unchanged and in the same order. Each of the
 * twelve interface methods checks only its own field and does nothing when that field is null, so
 * an event with no handler attached is dropped. The fields are public and start out null, and
 * handlers are attached by assigning them directly. No method returns a value or keeps any other
 * state.
 */
using ACTIVESKINLib;
using System.Runtime.InteropServices;


namespace ACTIVESKINLib
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients get no class interface for this type and reach it
    /// only through the interfaces it implements, here _ISkinEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ISkinEvents_SinkHelper : ACTIVESKINLib._ISkinEvents
    {
        /// <summary>
        /// Each field holds one delegate value, which may be multicast, and assigning a new value
        /// replaces the old one.
        /// </summary>
        public _ISkinEvents_ScrollTrackEventHandler m_ScrollTrackDelegate;
        public _ISkinEvents_ScrollEventHandler m_ScrollDelegate;
        public _ISkinEvents_MouseMoveEventHandler m_MouseMoveDelegate;
        public _ISkinEvents_MouseOutEventHandler m_MouseOutDelegate;
        public _ISkinEvents_MouseInEventHandler m_MouseInDelegate;
        public _ISkinEvents_MouseUpEventHandler m_MouseUpDelegate;
        public _ISkinEvents_MouseDownEventHandler m_MouseDownDelegate;
        public _ISkinEvents_DblClickEventHandler m_DblClickDelegate;
        public _ISkinEvents_ClickEventHandler m_ClickDelegate;
        public _ISkinEvents_SkinTimerEventHandler m_SkinTimerDelegate;
        public _ISkinEvents_RenderEventHandler m_RenderDelegate;
        public _ISkinEvents_SkinEventEventHandler m_SkinEventDelegate;
        /// <summary>
        /// Integer kept alongside the delegates; the constructor sets it to 0 and none of the
        /// methods shown here read it.
        /// </summary>
        public int m_dwCookie;

        public void ScrollTrack(ACTIVESKINLib.ISkinObject p1, int p2)
        {
            // With m_ScrollTrackDelegate still null, a call such as ScrollTrack(obj, 5) returns at
            // once without doing anything.
            if ((this.m_ScrollTrackDelegate != null))
            {
                // The handler runs on the calling thread before ScrollTrack returns, and any
                // exception it throws passes back to the caller.
                this.m_ScrollTrackDelegate(p1, p2);
            }
        }

        public void Scroll(ACTIVESKINLib.ISkinObject p1, int p2)
        {
            if ((this.m_ScrollDelegate != null))
            {
                this.m_ScrollDelegate(p1, p2);
            }
        }

        public void MouseMove(ACTIVESKINLib.ISkinObject p1, int p2, int p3)
        {
            if ((this.m_MouseMoveDelegate != null))
            {
                this.m_MouseMoveDelegate(p1, p2, p3);
            }
        }

        public void MouseOut(ACTIVESKINLib.ISkinObject p1)
        {
            if ((this.m_MouseOutDelegate != null))
            {
                this.m_MouseOutDelegate(p1);
            }
        }

        public void MouseIn(ACTIVESKINLib.ISkinObject p1)
        {
            if ((this.m_MouseInDelegate != null))
            {
                this.m_MouseInDelegate(p1);
            }
        }

        /// <summary>
        /// The SkinMouse value and both integers are forwarded as received; none of them is checked
        /// or converted here.
        /// </summary>
        public void MouseUp(ACTIVESKINLib.ISkinObject p1, ACTIVESKINLib.SkinMouse p2, int p3, int p4)
        {
            if ((this.m_MouseUpDelegate != null))
            {
                this.m_MouseUpDelegate(p1, p2, p3, p4);
            }
        }

        public void MouseDown(ACTIVESKINLib.ISkinObject p1, ACTIVESKINLib.SkinMouse p2, int p3, int p4)
        {
            if ((this.m_MouseDownDelegate != null))
            {
                this.m_MouseDownDelegate(p1, p2, p3, p4);
            }
        }

        public void DblClick(ACTIVESKINLib.ISkinObject p1)
        {
            if ((this.m_DblClickDelegate != null))
            {
                this.m_DblClickDelegate(p1);
            }
        }

        public void Click(ACTIVESKINLib.ISkinObject p1)
        {
            if ((this.m_ClickDelegate != null))
            {
                this.m_ClickDelegate(p1);
            }
        }

        public void SkinTimer(ACTIVESKINLib.ISkinObject p1, int p2, int p3)
        {
            if ((this.m_SkinTimerDelegate != null))
            {
                this.m_SkinTimerDelegate(p1, p2, p3);
            }
        }

        /// <summary>
        /// Render forwards its SkinImage argument to the handler without checking it, so a null
        /// image reaches the handler as null.
        /// </summary>
        public void Render(ACTIVESKINLib.ISkinObject p1, ACTIVESKINLib.SkinImage p2, int p3, int p4)
        {
            if ((this.m_RenderDelegate != null))
            {
                this.m_RenderDelegate(p1, p2, p3, p4);
            }
        }

        /// <summary>
        /// A null string in p2 is passed to the handler as is.
        /// </summary>
        public void SkinEvent(ACTIVESKINLib.ISkinObject p1, string p2)
        {
            if ((this.m_SkinEventDelegate != null))
            {
                this.m_SkinEventDelegate(p1, p2);
            }
        }
        /// <summary>
        /// The internal constructor stops code outside this assembly from creating instances.
        /// </summary>
        internal _ISkinEvents_SinkHelper()
        {
            // These assignments give the same values the runtime already uses as field defaults,
            // so each instance starts with no handlers and a cookie of 0.
            this.m_dwCookie = 0;
            this.m_ScrollTrackDelegate = null;
            this.m_ScrollDelegate = null;
            this.m_MouseMoveDelegate = null;
            this.m_MouseOutDelegate = null;
            this.m_MouseInDelegate = null;
            this.m_MouseUpDelegate = null;
            this.m_MouseDownDelegate = null;
            this.m_DblClickDelegate = null;
            this.m_ClickDelegate = null;
            this.m_SkinTimerDelegate = null;
            this.m_RenderDelegate = null;
            this.m_SkinEventDelegate = null;
        }
    }
}
