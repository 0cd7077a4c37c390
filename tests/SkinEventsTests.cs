using System;
using System.Runtime.InteropServices;
using ACTIVESKINLib;
using Xunit;

namespace Tests
{
    /// <summary>The event provider the runtime puts behind the skin control's events (_ISkinEvents_Event).</summary>
    public class SkinEventsTests
    {
#pragma warning disable 618
        /// <summary>A control with no connection point: a remove with nothing added must not reach it.</summary>
        class NoConnectionPoints : UCOMIConnectionPointContainer
        {
            public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
            public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP) { throw new NotSupportedException(); }
        }
#pragma warning restore 618

        [Fact]
        public void RemovingAHandlerNeverAddedDoesNothing()
        {
            Type provider = typeof(_ISkinEvents_Event).Assembly.GetType("ACTIVESKINLib._ISkinEvents_EventProvider");
            object events = Activator.CreateInstance(provider, new object[] { new NoConnectionPoints() });
            _ISkinEvents_ClickEventHandler click = delegate { };
            provider.GetMethod("remove_Click").Invoke(events, new object[] { click });
        }
    }
}
