/*
 * Keeps a list of gtEvent objects and blocks until one of their .NET wait handles is signalled.
 * WaitTimeout collects the handles of all listed events into an array in list order and waits on
 * them with WaitHandle.WaitAny. It then turns the winning array index back into a list position
 * and returns that event. An empty list returns null without waiting.
 */
using System;
using System.Threading;
namespace GpsToolsNET
{
    class gtEventList : gtObject
    {
        private gtLinkedList m_events;
        public gtEventList()
        {
            bool constructed = false;
            try
            {
                m_events = new gtLinkedList();
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Destroy();
                }
            }
        }
        public override void Close()
        {
            m_events.Close();
        }
        public void AddEvent(gtEvent ev)
        {
            m_events.Insert(ev, -1, false);
        }
        public void RemoveEvent(gtEvent ev)
        {
            if (ev != null)
            {
                // Removal goes by the event's handle, not by the event object itself; a null event
                // is ignored.
                m_events.Remove(ev.GetHandle());
            }
        }
        public gtEvent Wait()
        {
            return (WaitTimeout(-1));
        }
        /// <summary>
        /// A timeout of -1 waits with no limit; any other value is passed to WaitAny as
        /// milliseconds, with exitContext false. The result is null when the list is empty or the
        /// wait times out.
        /// </summary>
        public gtEvent WaitTimeout(int timeout)
        {
            gtEvent ev;
            int i;
            int c = m_events.Count();
            if (c == 0)
            {
                return (null);
            }
            int signalled_inx;
            WaitHandle[] wh = new WaitHandle[c];
            // List positions are one-based while the array is zero-based, so list item i fills
            // wh[i - 1]; with three events, items 1 to 3 fill wh[0] to wh[2].
            i = 1;
            if (i <= c)
            {
                do
                {
                    ev = (gtEvent)m_events.GetByIndex(i);
                    wh[(i - 1)] = ev.GetNETObject();
                    // The reference handed out by GetByIndex is released once the handle is
                    // stored, and DestroyEvent runs only if that was the last reference.
                    if (ev != null)
                    {
                        if (ev.ReleaseObject() == 0)
                        {
                            ev.DestroyEvent();
                        }
                    }
                    i = (i + 1);
                } while (i <= c);
            }
            if (timeout == -1)
            {
                signalled_inx = WaitHandle.WaitAny(wh);
            }
            else
            {
                signalled_inx = WaitHandle.WaitAny(wh, timeout, false);
            }
            // A timeout gives null; otherwise the zero-based index of the signalled handle is
            // matched to the list's one-based index.
            if (signalled_inx == WaitHandle.WaitTimeout)
            {
                ev = null;
            }
            else
            {
                ev = (gtEvent)m_events.GetByIndex((signalled_inx + 1));
            }
            return (ev);
        }
        /// <summary>
        /// SuppressFinalize comes before OnFinalize, so the garbage collector does not also run
        /// this object's finalizer afterward.
        /// </summary>
        public void gtEventList_release()
        {
            System.GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
