/*
 * Passes callbacks from any thread to the thread that owns a Windows Forms control. Post packs a
 * callback, its caller and a parameter into a three-item list and queues it under this object's
 * lock. It then asks the control through BeginInvoke to run m_main_thread, which takes the first
 * queued message off the queue and calls Callback on it after releasing the lock. SetSyncControl
 * must have been called with a control before Post queues anything. Open and IsOpened only track a
 * flag, and Close empties the queue under the lock.
 */
using System;
using System.Windows.Forms;
namespace GpsToolsNET
{
    class gtFormSync : gtObject
    {
        private gtLinkedList m_sync_list;
        /// <summary>
        /// Placeholder objects. m_main_thread compares message items against them and replaces a
        /// match with null before the callback runs.
        /// </summary>
        private gtObject m_dummy_caller;
        private gtObject m_dummy_param;
        private bool m_is_opened;
        private Control m_sync_control;
        public gtFormSync()
        {
            bool constructed = false;
            try
            {
                m_sync_list = new gtLinkedList();
                m_dummy_caller = new gtObject();
                m_dummy_param = new gtObject();
                m_sync_control = null;
                m_is_opened = false;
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
            m_clear_err();
            EnterLock();
            m_sync_list.Close();
            ExitLock();
            m_is_opened = false;
        }
        public void Open()
        {
            m_is_opened = true;
        }
        public bool IsOpened()
        {
            return (m_is_opened);
        }
        /// <summary>
        /// A null caller or an unset control makes Post return without queueing anything, so the
        /// callback is never run.
        /// </summary>
        public void Post(gtObject callback, gtObject caller, gtObject param)
        {
            if (caller != null)
            {
                if (m_sync_control != null)
                {
                    EnterLock();
                    // The lock is released also when BeginInvoke throws, for a control that is
                    // disposed or has no handle yet.
                    try
                    {
                        // Message layout: position 1 is the callback, 2 the caller and 3 the
                        // parameter; m_main_thread reads the items back by these positions.
                        gtLinkedList msg = new gtLinkedList();
                        msg.Insert(callback, -1, false);
                        msg.Insert(caller, -1, false);
                        gtObject new_param;
                        // A null parameter is stored as the placeholder so position 3 is always
                        // filled; m_main_thread turns the placeholder back into null.
                        if (param != null)
                        {
                            new_param = param;
                        }
                        else
                        {
                            new_param = m_dummy_param;
                        }
                        msg.Insert(new_param, -1, false);
                        m_sync_list.Insert(msg, -1, false);
                        // Each Post queues one message and requests one handler run, and each run
                        // takes one message from the front, so callbacks run in the order they
                        // were posted.
                        m_sync_control.BeginInvoke(new EventHandler(m_main_thread));
                        // Post gives up its own reference to the message once it is queued;
                        // Destroy runs only if that was the last reference.
                        if (msg != null)
                        {
                            if (msg.ReleaseObject() == 0)
                            {
                                msg.Destroy();
                            }
                        }
                    }
                    finally
                    {
                        ExitLock();
                    }
                }
            }
        }
        public void SetSyncControl(Control sync_control)
        {
            m_sync_control = sync_control;
        }
        /// <summary>
        /// Runs on the control's thread. The lock is held only while the front message is taken
        /// out, and the callback runs after ExitLock, so the queue is not locked while callback
        /// code runs. An empty queue, for example after Close, just releases the lock.
        /// </summary>
        void m_main_thread(object sender, EventArgs ea)
        {
            EnterLock();
            gtObject to_sync;
            gtObject sync_caller;
            gtObject sync_param;
            gtLinkedList p = (gtLinkedList)m_sync_list.First();
            if (p != null)
            {
                to_sync = p.GetByIndex(1);
                sync_caller = p.GetByIndex(2);
                sync_param = p.GetByIndex(3);
                // The message list is removed by handle and then released. The three items fetched
                // from it with GetByIndex are released at the end of this handler.
                m_sync_list.Remove(p.GetHandle());
                if (p.ReleaseObject() == 0)
                {
                    p.Destroy();
                }
                ExitLock();
                // A placeholder's reference is released at once and the variable set to null, so
                // the callback receives null and the final release below is skipped for it.
                if (m_dummy_caller.IsSame(sync_caller))
                {
                    if (sync_caller != null)
                    {
                        if (sync_caller.ReleaseObject() == 0)
                        {
                            sync_caller.Destroy();
                        }
                    }
                    sync_caller = null;
                }
                if (m_dummy_param.IsSame(sync_param))
                {
                    if (sync_param != null)
                    {
                        if (sync_param.ReleaseObject() == 0)
                        {
                            sync_param.Destroy();
                        }
                    }
                    sync_param = null;
                }
                if (to_sync != null)
                {
                    // The callback object receives the caller and parameter, and its own reference
                    // is released afterward.
                    to_sync.Callback(sync_caller, sync_param);
                    if (to_sync.ReleaseObject() == 0)
                    {
                        to_sync.Destroy();
                    }
                }
                if (sync_caller != null)
                {
                    if (sync_caller.ReleaseObject() == 0)
                    {
                        sync_caller.Destroy();
                    }
                }
                if (sync_param != null)
                {
                    if (sync_param.ReleaseObject() == 0)
                    {
                        sync_param.Destroy();
                    }
                }
            }
            else
            {
                ExitLock();
            }
        }
        public void gtFormSync_release()
        {
            System.GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
