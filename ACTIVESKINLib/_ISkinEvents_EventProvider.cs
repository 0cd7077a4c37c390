/*
 * Exposes the skin object's COM events as .NET add/remove pairs, one pair per event, on top of a
 * connection-point container passed to the constructor. The first subscription looks up the event
 * connection point and creates a helper list. Each subscription then advises a fresh sink helper
 * that holds one delegate, and records that helper with its cookie. Removing a handler finds its
 * helper, unadvises it, and drops the whole connection once the last helper goes. All add and
 * remove calls lock the provider instance, so the lazy setup and the list edits happen one call at
 * a time.
 */
namespace ACTIVESKINLib {
	using System;
	using System.Runtime.InteropServices;

	internal sealed partial class _ISkinEvents_EventProvider: _ISkinEvents_Event, IDisposable {
		/// <summary>
		/// Source object cast in the constructor; Init queries it for the connection point, and
		/// nothing else here reads it after that.
		/// </summary>
		private UCOMIConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// One helper per successful add, in subscription order; null before the first add and
		/// after the last remove, and it is null exactly when m_ConnectionPoint is null.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Lazily obtained event connection point; add methods use null here as the signal to run
		/// Init.
		/// </summary>
		private UCOMIConnectionPoint m_ConnectionPoint;
		/// <summary>
		/// Must run under the lock and only while m_ConnectionPoint is null, because it replaces
		/// both the connection point and the list and would discard any existing helpers.
		/// </summary>
		private void Init() {
			UCOMIConnectionPoint pCP = null;
			Guid tmp_guid = new Guid(new byte[] {
				12, 149, 252, 243, 131, 117, 119, 67, 186, 216, 239, 190, 170, 51, 39, 60
			});

			// Fills pCP with the container's connection point for that interface id; a container
			// that does not support it may throw, so no subscription state is created.
			m_ConnectionPointContainer.FindConnectionPoint(ref tmp_guid, out pCP);
			m_ConnectionPoint = pCP;
			// Created after the lookup, so a failed lookup leaves both fields null and the next
			// add retries Init.
			m_aEventSinkHelpers = new System.Collections.ArrayList();
		}
		/// <summary>
		/// Every call advises a new sink even for a delegate already added, so adding the same
		/// handler twice creates two COM connections and two list entries.
		/// </summary>
		public void add_ScrollTrack(_ISkinEvents_ScrollTrackEventHandler handler) {
			// Locking the instance makes the null check and Init atomic, so two concurrent first
			// subscribers cannot each create a connection point.
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				// Each helper serves a single event of a single handler; its other delegate fields
				// stay null, which lets remove methods tell helpers apart by which field is set.
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				// The cookie returned here is the only way to end this advise later, so it is
				// stored on the helper, which is kept in the list.
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ScrollTrackDelegate = handler;
				// Added only after Advise succeeds; if Advise throws, nothing is recorded and the
				// list stays as it was.
				m_aEventSinkHelpers.Add(helper);
			}
		}
		/// <summary>
		/// Removes at most one subscription: the first helper, in subscription order, whose
		/// scroll-track delegate equals the handler, so a handler added twice needs two removes.
		/// </summary>
		public void remove_ScrollTrack(_ISkinEvents_ScrollTrackEventHandler handler) {
			lock (this) {
				// No list before the first add nor after the last remove: nothing to unsubscribe.
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					// Delegate equality compares target and method, so a new delegate built from
					// the same method and instance still matches the stored one.
					if (helper.m_ScrollTrackDelegate != null && helper.m_ScrollTrackDelegate.Equals(handler)) {
						// The helper is taken out of the list before Unadvise, using the cookie
						// saved on it when it was added.
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						// cnt was read before RemoveAt, so 1 means the list is now empty. Example:
						// Click and Scroll subscribed gives cnt 2, and removing Click keeps the
						// connection; removing Scroll next sees cnt 1 and releases it.
						if (cnt == 1) {
							// Releases this wrapper's hold on the connection point; the nulls that
							// follow make the next add call Init again for a fresh one.
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						// Needed because cnt is stale after RemoveAt; looping on would read a
						// shifted or out-of-range index.
						break;
					}
				}
			}
		}
		/// <summary>
		/// Same advise pattern as scroll-track; the helper's scroll field is the one set, so only
		/// remove_Scroll can find it.
		/// </summary>
		public void add_Scroll(_ISkinEvents_ScrollEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ScrollDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		/// <summary>
		/// A handler not found, or a call before any add, leaves state untouched and raises
		/// nothing.
		/// </summary>
		public void remove_Scroll(_ISkinEvents_ScrollEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_ScrollDelegate != null && helper.m_ScrollDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Mouse-move subscribers share the single connection point with all other events; each
		/// still gets its own helper and cookie.
		/// </summary>
		public void add_MouseMove(_ISkinEvents_MouseMoveEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_MouseMoveDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		/// <summary>
		/// The shutdown on the last removal counts helpers of every event, so the connection stays
		/// open while any other event still has a subscriber.
		/// </summary>
		public void remove_MouseMove(_ISkinEvents_MouseMoveEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_MouseMoveDelegate != null && helper.m_MouseMoveDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Same lazy setup: an add after the last remove has cleared the fields calls Init again
		/// before advising.
		/// </summary>
		public void add_MouseOut(_ISkinEvents_MouseOutEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_MouseOutDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		/// <summary>
		/// Only helpers whose mouse-out field is set are compared; a helper advised for another
		/// event never matches even if it holds the same delegate.
		/// </summary>
		public void remove_MouseOut(_ISkinEvents_MouseOutEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_MouseOutDelegate != null && helper.m_MouseOutDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		public void add_MouseIn(_ISkinEvents_MouseInEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_MouseInDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_MouseIn(_ISkinEvents_MouseInEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_MouseInDelegate != null && helper.m_MouseInDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Each add holds the lock across the Advise call, so other subscribers on any event wait
		/// until this COM call returns.
		/// </summary>
		public void add_MouseUp(_ISkinEvents_MouseUpEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_MouseUpDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_MouseUp(_ISkinEvents_MouseUpEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_MouseUpDelegate != null && helper.m_MouseUpDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// The list stores the helper itself, not only the cookie, so remove can compare delegates
		/// and then read the cookie for Unadvise.
		/// </summary>
		public void add_MouseDown(_ISkinEvents_MouseDownEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_MouseDownDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_MouseDown(_ISkinEvents_MouseDownEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_MouseDownDelegate != null && helper.m_MouseDownDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// One COM advise per handler means a source that fires double-click calls every advised
		/// helper, and each helper passes the call to its own delegate.
		/// </summary>
		public void add_DblClick(_ISkinEvents_DblClickEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_DblClickDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_DblClick(_ISkinEvents_DblClickEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_DblClickDelegate != null && helper.m_DblClickDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		public void add_Click(_ISkinEvents_ClickEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_ClickDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		/// <summary>
		/// Removing the last handler of any event, not only click, releases the connection point
		/// when it is the only helper left.
		/// </summary>
		public void remove_Click(_ISkinEvents_ClickEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_ClickDelegate != null && helper.m_ClickDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// A handler subscribed to several events has one helper per event, so it must be removed
		/// from each event separately.
		/// </summary>
		public void add_SkinTimer(_ISkinEvents_SkinTimerEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_SkinTimerDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_SkinTimer(_ISkinEvents_SkinTimerEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_SkinTimerDelegate != null && helper.m_SkinTimerDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// Render subscribers follow the same order of steps: lazy Init, Advise, store the cookie,
		/// set the delegate, append.
		/// </summary>
		public void add_Render(_ISkinEvents_RenderEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_RenderDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		public void remove_Render(_ISkinEvents_RenderEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_RenderDelegate != null && helper.m_RenderDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// The handler type here is the one for the event named SkinEvent, stored in its own helper
		/// field separate from all the others.
		/// </summary>
		public void add_SkinEvent(_ISkinEvents_SkinEventEventHandler handler) {
			lock (this) {
				if (m_ConnectionPoint == null)  {
					Init();
				}
				_ISkinEvents_SinkHelper helper = new _ISkinEvents_SinkHelper();
				int cookie = 0;
				m_ConnectionPoint.Advise(helper, out cookie);
				helper.m_dwCookie = cookie;
				helper.m_SkinEventDelegate = handler;
				m_aEventSinkHelpers.Add(helper);
			}
		}
		/// <summary>
		/// Final pair in the file; its removal follows the same first-match, unadvise,
		/// release-when-last rule as every other event.
		/// </summary>
		public void remove_SkinEvent(_ISkinEvents_SkinEventEventHandler handler) {
			lock (this) {
				int cnt = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < cnt; i++) {
					_ISkinEvents_SinkHelper helper = (_ISkinEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (helper.m_SkinEventDelegate != null && helper.m_SkinEventDelegate.Equals(handler)) {
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(helper.m_dwCookie);
						if (cnt == 1) {
							Marshal.ReleaseComObject(m_ConnectionPoint);
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
		}
		/// <summary>
		/// The cast throws InvalidCastException at construction if the object is not a
		/// connection-point container; no connection point is looked up until the first add.
		/// </summary>
		public _ISkinEvents_EventProvider(object container) {
			m_ConnectionPointContainer = (UCOMIConnectionPointContainer) container;
		}
		public void Dispose() {
			// Cleanup runs first, and then finalization is suppressed, so a finalizer does not run
			// for an object that has already been disposed.
			Cleanup();
			System.GC.SuppressFinalize(this);
		}
	}
}
