/*
 * Holds a fixed-capacity block of fixed-size records in one unmanaged buffer, along with its
 * capacity and the number of records in use. The count accessors, Copy and the zero-filling
 * InsertRecord first reset the inherited error state and free any stored description. Copy gives a
 * new chunk its own buffer and used count. Delete runs the cleanup once by hand instead of leaving
 * it to the finalizer.
 */
using System;

namespace GpsShapeNET
{
    unsafe partial class gtDBChunk : gtObject
    {
        /// <summary>
        /// Bytes per record; the buffer and each temporary record here are sized from it.
        /// </summary>
        private int m_iRecordSize;
        /// <summary>
        /// Capacity in records, not bytes; GetFreeCount and GetTotalCount both measure against it.
        /// </summary>
        private int m_iChunkSize;
        private int m_iUsedRecords;
        /// <summary>
        /// Unmanaged record storage; Copy sizes it as record size times capacity, so 16-byte
        /// records with capacity 10 take 160 bytes.
        /// </summary>
        private byte* m_pChunk;

        public gtDBChunk Copy()
        {
            m_err_num = 0;
            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            gtDBChunk new_chunk = new gtDBChunk(m_iRecordSize, m_iChunkSize);

            int size = m_iRecordSize * m_iChunkSize;
            byte* pNewChunk = (byte*)Module1.@new((uint)size);
            byte* p = pNewChunk;
            byte* q = m_pChunk;

            // Copies one byte per pass, so a size that is not a multiple of 4 stays inside both
            // buffers. 96 bytes gives 96 passes.
            for (int i = 0; i < size; ++i)
            {
                *p++ = *q++;
            }

            // The freshly allocated buffer is attached to the copy, so the two chunks do not share
            // record bytes.
            new_chunk.m_pChunk = pNewChunk;

            int iUsed = m_iUsedRecords;
            new_chunk.m_err_num = 0;
            if (new_chunk.m_err_desc != null)
            {
                Module1.delete(new_chunk.m_err_desc);
                new_chunk.m_err_desc = null;
            }

            // The used count is carried over so the copy reports the same fill as the source.
            new_chunk.m_iUsedRecords = iUsed;
            return new_chunk;
        }

        public int GetUsedCount()
        {
            m_err_num = 0;
            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            return m_iUsedRecords;
        }

        public int GetFreeCount()
        {
            // Capacity minus used: capacity 10 with 7 used gives 3. At 0 the manager stops
            // inserting here and creates a new chunk.
            int iFree = m_iChunkSize - m_iUsedRecords;
            m_err_num = 0;
            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            return iFree;
        }

        public int GetTotalCount()
        {
            m_err_num = 0;
            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            return m_iChunkSize;
        }

        public void InsertRecord(int chunk_index)
        {
            m_err_num = 0;
            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            int i;
            // A temporary blank record of one record size, handed to the data-taking overload and
            // freed as soon as that call returns, so it is valid only during the call.
            void* voidP = Module1.@new((uint)m_iRecordSize);
            byte* tempByte = (byte*)voidP;

            // setto tutto a 0
            for (i = 0; i < m_iRecordSize; i++)
            {
                *tempByte = 0;
                tempByte++;
            }

            InsertRecord(chunk_index, voidP);

            Module1.delete(voidP);
        }

        void m_set_chunk(byte* pChunk)
        {
            // Only the pointer changes; capacity and used count stay as they were, so the new
            // buffer has to match them.
            m_pChunk = pChunk;
        }

        void m_set_used_count(int iUsedCount)
        {
            m_err_num = 0;
            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            // No range check against capacity is made, so GetFreeCount follows whatever is set
            // here.
            m_iUsedRecords = iUsedCount;
        }

        /// <summary>
        /// Suppresses the finalizer and then runs the cleanup directly, so it runs once, here.
        /// </summary>
        public void Delete()
        {
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
