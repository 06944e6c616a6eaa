/*
 * Holds a message made of a source object, a parameter object and an integer id, with reference
 * counting on the two objects. The constructor and both setters add a reference to the new object
 * before releasing the one held before. Both getters add a reference that the caller must release,
 * and Close releases whatever the message still holds.
 */
using System;
namespace GpsToolsNET
{
    class gtMessage : gtObject
    {
        private gtObject m_source;
        private gtObject m_param;
        private int m_message_id;
        /// <summary>
        /// The message ends up owning one added reference to src and one to param. The release
        /// blocks here find the fields already null, so they do nothing.
        /// </summary>
        public gtMessage(gtObject src, gtObject param, int msg_id)
        {
            bool constructed = false;
            try
            {
                m_source = null;
                if (src != null)
                {
                    src.AddReference();
                }
                gtObject old_source;
                if (m_source != null)
                {
                    if (m_source.ReleaseObject() == 0)
                    {
                        old_source = m_source;
                        if (old_source != null)
                        {
                            old_source.Destroy();
                        }
                    }
                    m_source = null;
                }
                m_source = src;
                m_param = null;
                if (param != null)
                {
                    param.AddReference();
                }
                gtObject old_param;
                if (m_param != null)
                {
                    if (m_param.ReleaseObject() == 0)
                    {
                        old_param = m_param;
                        if (old_param != null)
                        {
                            old_param.Destroy();
                        }
                    }
                    m_param = null;
                }
                m_param = param;
                m_message_id = msg_id;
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
        /// <summary>
        /// Builds an empty message with no source, no parameter and id 0.
        /// </summary>
        public gtMessage()
        {
            bool constructed = false;
            try
            {
                m_source = null;
                m_param = null;
                m_message_id = 0;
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
        /// <summary>
        /// Each held object loses this message's reference, and Destroy runs only when its count
        /// reaches zero. The fields are set to null, so a second Close does nothing.
        /// </summary>
        public override void Close()
        {
            gtObject old_source;
            if (m_source != null)
            {
                if (m_source.ReleaseObject() == 0)
                {
                    old_source = m_source;
                    if (old_source != null)
                    {
                        old_source.Destroy();
                    }
                }
                m_source = null;
            }
            gtObject old_param;
            if (m_param != null)
            {
                if (m_param.ReleaseObject() == 0)
                {
                    old_param = m_param;
                    if (old_param != null)
                    {
                        old_param.Destroy();
                    }
                }
                m_param = null;
            }
        }
        /// <summary>
        /// Returns the stored source itself with one reference added, which the caller must
        /// release. The result is null if no source is set.
        /// </summary>
        public gtObject GetSource()
        {
            if (m_source != null)
            {
                m_source.AddReference();
            }
            return (m_source);
        }
        /// <summary>
        /// The new reference is added before the old one is released, so setting the object already
        /// held keeps it alive. For example, a count of 1 goes to 2 and then back to 1, never to 0.
        /// </summary>
        public void SetSource(gtObject v)
        {
            if (v != null)
            {
                v.AddReference();
            }
            gtObject old_source;
            if (m_source != null)
            {
                if (m_source.ReleaseObject() == 0)
                {
                    old_source = m_source;
                    if (old_source != null)
                    {
                        old_source.Destroy();
                    }
                }
                m_source = null;
            }
            m_source = v;
        }
        /// <summary>
        /// Like GetSource: the caller receives an added reference to release, or null.
        /// </summary>
        public gtObject GetParam()
        {
            if (m_param != null)
            {
                m_param.AddReference();
            }
            return (m_param);
        }
        /// <summary>
        /// The same add-before-release order as SetSource protects re-setting the parameter already
        /// held.
        /// </summary>
        public void SetParam(gtObject v)
        {
            if (v != null)
            {
                v.AddReference();
            }
            gtObject old_param;
            if (m_param != null)
            {
                if (m_param.ReleaseObject() == 0)
                {
                    old_param = m_param;
                    if (old_param != null)
                    {
                        old_param.Destroy();
                    }
                }
                m_param = null;
            }
            m_param = v;
        }
        public int GetMessageID()
        {
            return (m_message_id);
        }
        /// <summary>
        /// The id is a plain integer with no reference counting.
        /// </summary>
        public void SetMessageID(int v)
        {
            m_message_id = v;
        }
        public void gtMessage_release()
        {
            System.GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
