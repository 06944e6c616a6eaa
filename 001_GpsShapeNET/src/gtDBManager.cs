/*
 * Presents a list of record chunks as one array of fixed-size records addressed by a global index.
 * A cursor holds the active chunk, its list position, the record offset inside it and the last
 * global index. m_find_chunk uses that cursor to resolve nearby indices without walking the list,
 * and falls back to a full scan. m_do_insert fills the located chunk; when it is full, it adds a
 * new chunk and either starts it with the record or moves half the records into it through
 * m_split. Chunks are reference counted: those taken from the list or kept as active are released
 * after use and deleted when their count reaches zero.
 */
using System;

namespace GpsShapeNET
{
    unsafe partial class gtDBManager : gtObject
    {
        private int m_iRecordSize;
        /// <summary>
        /// Capacity for chunks created once the list already holds two or more chunks.
        /// </summary>
        private int m_iChunkSize;
        /// <summary>
        /// Sum of used records over all chunks; m_find_chunk treats an index equal to it as the
        /// append position.
        /// </summary>
        private int m_iTotalUsedRecord;
        private int m_iFirstChunkSize;
        /// <summary>
        /// Capacity of the chunk created when the list holds exactly one chunk.
        /// </summary>
        private int m_iSecondChunkSize;
        private gtLinkedList m_pChunkList;
        /// <summary>
        /// Cursor offset inside the active chunk; it can equal that chunk's used count, which marks
        /// its append slot.
        /// </summary>
        private int m_iActiveRecordIndex;
        /// <summary>
        /// Zero-based list position of the active chunk; the constructors never set it, so it
        /// starts at 0.
        /// </summary>
        private int m_iActiveChunkIndex;
        /// <summary>
        /// Holds its own reference, taken and released through SetActiveChunk.
        /// </summary>
        private gtDBChunk m_pActiveChunk;
        /// <summary>
        /// Global index of the cursor record; minus m_iActiveRecordIndex it gives the global index
        /// where the active chunk starts.
        /// </summary>
        private int m_iLastIndex;

        public gtDBManager(int record_size, int first_chunk_size, int second_chunk_size, int chunk_size)
        {
            // If any step throws before constructed is set, the finally block calls Destroy before
            // the exception leaves the constructor.
            bool constructed = false;

            try
            {
                m_err_num = 0;
                if (m_err_desc != null)
                {
                    Module1.delete(m_err_desc);
                    m_err_desc = null;
                }

                m_pChunkList = new gtLinkedList();
                m_iRecordSize = record_size;
                m_iFirstChunkSize = first_chunk_size;
                m_iSecondChunkSize = second_chunk_size;
                m_iChunkSize = chunk_size;
                m_iTotalUsedRecord = 0;
                m_iActiveRecordIndex = 0;
                m_iLastIndex = 0;
                m_pActiveChunk = null;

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

        public gtDBManager(int record_size, int chunk_size)
        {
            bool constructed = false;

            try
            {

                m_err_num = 0;
                if (m_err_desc != null)
                {
                    Module1.delete(m_err_desc);
                    m_err_desc = null;
                }

                m_pChunkList = new gtLinkedList();
                // Only the regular chunk size is set; the first and second chunk sizes keep their
                // default of 0.
                m_iRecordSize = record_size;
                m_iChunkSize = chunk_size;
                m_iTotalUsedRecord = 0;
                m_iActiveRecordIndex = 0;
                m_iLastIndex = 0;
                m_pActiveChunk = null;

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

        public gtDBManager Copy()
        {
            m_err_num = 0;

            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            // The copy always uses the four-size constructor and carries over whichever sizes this
            // manager has, including zeros from the two-size constructor.
            gtDBManager new_manager = new gtDBManager(m_iRecordSize, m_iFirstChunkSize, m_iSecondChunkSize, m_iChunkSize);
            gtDBChunk pActiveChunk = null;

            int index = 0;

            // Walks the source list, appending a copy of each chunk and summing the used counts
            // into the new total.
            for (gtDBChunk pChunk = (gtDBChunk)m_pChunkList.First(); pChunk != null; pChunk = (gtDBChunk)m_pChunkList.Next())
            {
                gtDBChunk pNewChunk = pChunk.Copy();

                new_manager.m_pChunkList.Insert(pNewChunk, -1, false);
                new_manager.m_iTotalUsedRecord = pNewChunk.GetUsedCount() + new_manager.m_iTotalUsedRecord;

                // The copy at the active position gets an extra reference, held in pActiveChunk,
                // so it outlives the loop's release. Because m_iActiveChunkIndex starts at 0, a
                // source that never set a cursor still makes its first chunk's copy active.
                if (m_iActiveChunkIndex == index)
                {
                    if (pNewChunk != null)
                        pNewChunk.AddReference();

                    if (pActiveChunk != null && pActiveChunk.ReleaseObject() == 0)
                        pActiveChunk.Delete();

                    pActiveChunk = pNewChunk;
                }

                ++index;

                // The loop's references to the copy and to the source chunk are dropped once the
                // copy is stored in the new list.
                if (pNewChunk != null && pNewChunk.ReleaseObject() == 0)
                    pNewChunk.Delete();

                if (pChunk != null && pChunk.ReleaseObject() == 0)
                    pChunk.Delete();
            }

            if (pActiveChunk != null)
            {
                // SetActiveChunk takes its own reference, after which the one held here is
                // released.
                new_manager.SetActiveChunk(m_iActiveChunkIndex, pActiveChunk, m_iActiveRecordIndex);

                if (pActiveChunk.ReleaseObject() == 0)
                    pActiveChunk.Delete();
            }

            // Set after SetActiveChunk so the copy's cursor has the source's global index.
            new_manager.m_iLastIndex = m_iLastIndex;

            return new_manager;
        }

        public override void Close()
        {
            m_err_num = 0;

            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            // Drops this manager's reference to the chunk list, deleting it at zero, then starts
            // over with an empty list and a zero total. The cursor fields and active chunk are
            // left as they are.
            if (m_pChunkList != null)
            {
                if (m_pChunkList.ReleaseObject() == 0)
                {
                    if (m_pChunkList != null)
                        m_pChunkList.Delete();
                }

                m_pChunkList = null;
            }

            m_pChunkList = new gtLinkedList();
            m_iTotalUsedRecord = 0;
        }

        public void InsertRecord(int index)
        {
            InsertRecord(index, null);
        }

        public int GetRecordCount()
        {
            m_err_num = 0;
            if (m_err_desc != null)
            {
                Module1.delete(m_err_desc);
                m_err_desc = null;
            }

            return m_iTotalUsedRecord;
        }

        public void SetActiveChunk(int iChunkIndex, gtDBChunk pDBChunk, int iRecordIndex)
        {
            // Both indices are stored even when the chunk is null.
            m_iActiveRecordIndex = iRecordIndex;
            m_iActiveChunkIndex = iChunkIndex;

            // The new chunk gets its reference before the old one is released, so passing the
            // already active chunk never takes its count to zero in between.
            if (pDBChunk != null)
            {
                pDBChunk.AddReference();
            }

            if (m_pActiveChunk != null)
            {
                if (m_pActiveChunk.ReleaseObject() == 0)
                    m_pActiveChunk.Delete();

                m_pActiveChunk = null;
            }

            m_pActiveChunk = pDBChunk;
        }

        void m_add_chunk(gtDBChunk pDBChunk)
        {
            // Appends at the end and adds the chunk's used count at this moment to the total.
            m_pChunkList.Insert(pDBChunk, -1, false);
            m_iTotalUsedRecord = pDBChunk.GetUsedCount() + m_iTotalUsedRecord;
        }

        bool m_find_chunk(int index)
        {
            int iStartIndex = 0;
            int iEndIndex = 0;
            int i;
            int iIndexCount = 0;
            int iCounter;
            bool bOk = false;
            gtDBChunk pChunk;
            int iNextStartIndex;
            int offset;
            int chunkUsedRecord = 0;

            iCounter = -1;

            i = m_iLastIndex;
            // Same global index with an active chunk means the cursor is already in place.
            if (index == i && m_pActiveChunk != null)
                return true;


            // Global index of the first record in the active block. For example, last index 25
            // with offset 5 gives start 20. With 8 used records the end is 27. With no active
            // block yet, only the index-zero, append and full-scan paths below apply.
            iStartIndex = i - m_iActiveRecordIndex;

            i = m_iLastIndex;
            iEndIndex = i - m_iActiveRecordIndex + (m_pActiveChunk != null ? m_pActiveChunk.GetUsedCount() : 0) - 1;

            // Inside the active block only the offset moves, by the distance from the last index:
            // with start 20 and last index 25 at offset 5, index 26 gives offset 6 and index 22
            // gives offset 2.
            if (index >= iStartIndex && index <= iEndIndex)
            {
                if (index > i)
                {
                    m_iActiveRecordIndex = index - i + m_iActiveRecordIndex;
                }
                else
                {
                    if (index < i)
                    {
                        m_iActiveRecordIndex = index - i + m_iActiveRecordIndex;
                    }
                }

                m_iLastIndex = index;

                return true;
            }

            // Index 0 maps to the first chunk at offset 0; an empty list gives false.
            if (index == 0)
            {
                pChunk = (gtDBChunk)m_pChunkList.First();

                if (pChunk == null)
                    return false;

                SetActiveChunk(0, pChunk, 0);
                m_iLastIndex = 0;

                if (pChunk.ReleaseObject() == 0)
                    pChunk.Delete();

                return true;
            }

            // An index equal to the total is the append slot: the last chunk at an offset equal to
            // its used count, for example 6 when that chunk holds 6 records.
            if (index == m_iTotalUsedRecord)
            {
                pChunk = (gtDBChunk)m_pChunkList.Last();
                if (pChunk == null)
                    return false;

                int count = pChunk.GetUsedCount();
                SetActiveChunk(m_pChunkList.Count() - 1, pChunk, count);

                if (pChunk.ReleaseObject() == 0)
                    pChunk.Delete();

                m_iLastIndex = index;

                return true;
            }

            // Only the next chunk is tried here. GetByIndex gets the active chunk index plus two
            // while the cursor records plus one; the previous-chunk lookup below passes the active
            // index and records minus one.
            if (index > iEndIndex && m_pActiveChunk != null)
            {
                pChunk = (gtDBChunk)m_pChunkList.GetByIndex(m_iActiveChunkIndex + 2);
                if (pChunk != null)
                {
                    chunkUsedRecord = pChunk.GetUsedCount();
                    // If the block ends at 27 and the next chunk holds 10 records, the end becomes
                    // 37 and the next chunk starts at 28, so index 30 lands at offset 2.
                    iEndIndex = chunkUsedRecord + iEndIndex;

                    if (index <= iEndIndex)
                    {
                        iNextStartIndex = iEndIndex - chunkUsedRecord + 1;
                        offset = index - iNextStartIndex;

                        m_iActiveRecordIndex = offset;
                        SetActiveChunk(m_iActiveChunkIndex + 1, pChunk, offset);
                        m_iLastIndex = index;

                        if (pChunk.ReleaseObject() == 0)
                            pChunk.Delete();

                        return true;
                    }
                    else
                    {
                        // On a miss the chunk is released and the search falls through to the
                        // later checks and the full scan.
                        if (pChunk.ReleaseObject() == 0)
                            pChunk.Delete();
                    }
                }
            }

            if (index < iStartIndex && m_pActiveChunk != null)
            {
                pChunk = (gtDBChunk)m_pChunkList.GetByIndex(m_iActiveChunkIndex);

                if (pChunk != null)
                {
                    // Moves the start back by the previous chunk's count: start 20 with 8 records
                    // gives 12, so index 15 lands at offset 3.
                    iStartIndex = iStartIndex - pChunk.GetUsedCount();

                    if (index >= iStartIndex)
                    {
                        offset = index - iStartIndex;

                        m_iActiveRecordIndex = offset;
                        SetActiveChunk(m_iActiveChunkIndex - 1, pChunk, offset);
                        m_iLastIndex = index;

                        if (pChunk.ReleaseObject() == 0)
                            pChunk.Delete();

                        return true;
                    }
                    else
                    {
                        if (pChunk.ReleaseObject() == 0)
                            pChunk.Delete();
                    }
                }
            }

            // altrimenti cerco in tutte le chunks
            for (pChunk = (gtDBChunk)m_pChunkList.First(); pChunk != null; pChunk = (gtDBChunk)m_pChunkList.Next())
            {
                ++iCounter;

                chunkUsedRecord = pChunk.GetUsedCount();
                // iIndexCount is the running total through this chunk, and the first chunk whose
                // total exceeds the index holds it. With counts 8 and 10, index 12 stops at the
                // second chunk with counter 1 and total 18.
                iIndexCount = chunkUsedRecord + iIndexCount;

                // Breaking here skips the release, so the found chunk is still held for the code
                // after the loop.
                if (index < iIndexCount)
                    break;

                if (pChunk != null && pChunk.ReleaseObject() == 0)
                    pChunk.Delete();
            }

            // pChunk is null when the index is at or beyond the total of all chunks, and false is
            // returned.
            if (pChunk != null)
            {
                // The index minus the chunk's first global index: 10 - 18 + 12 gives 4.
                offset = chunkUsedRecord - iIndexCount + index;
                bOk = true;

                SetActiveChunk(iCounter, pChunk, offset);

                m_iLastIndex = index;

                // Released only after SetActiveChunk has taken its own reference.
                if (pChunk != null && pChunk.ReleaseObject() == 0)
                    pChunk.Delete();
            }

            return bOk;
        }

        void m_do_insert(gtDBChunk pDBChunk, int chunkindex, int recordindex, void* data)
        {
            // se c'e posto lo inserisco nella chunk attuale, altrimenti creo nuova chunk 
            // oppure splitto e poi inserisco
            if (pDBChunk.GetFreeCount() > 0)
            {
                pDBChunk.InsertRecord(recordindex, data);
            }
            else
            {
                gtDBChunk pNewChunk;

                // se la chunk era da 2 ne creo una nuova da n
                if (m_pChunkList.Count() == 1)
                    pNewChunk = new gtDBChunk(m_iRecordSize, m_iSecondChunkSize);
                else
                    pNewChunk = new gtDBChunk(m_iRecordSize, m_iChunkSize);

                // If m_copy_err reports a nonzero error from the new chunk, the chunk is released
                // and the record is not inserted.
                if (m_copy_err(pNewChunk) != 0)
                {
                    if (pNewChunk != null && pNewChunk.ReleaseObject() == 0)
                        pNewChunk.Delete();
                }
                else
                {
                    // Uses the same plus-two list position that m_find_chunk uses for the next
                    // chunk.
                    m_pChunkList.Insert(pNewChunk, chunkindex + 2, false);
                    // se il cross lo faccio se l'indice e una potenza di n, infati l'indice e 
                    // giusto quello perche la chunk corrente e la precedente sono piene
                    if (recordindex % pDBChunk.GetTotalCount() == 0)
                    {
                        // With capacity 8, a record index of 8 gives 8 % 8 = 0, so the record
                        // starts the new chunk and that chunk becomes active at offset 0.
                        pNewChunk.InsertRecord(0, data);
                        SetActiveChunk(chunkindex + 1, pNewChunk, 0);

                        // SetActiveChunk holds its own reference, so this release leaves the list
                        // and the cursor with theirs.
                        if (pNewChunk != null && pNewChunk.ReleaseObject() == 0)
                            pNewChunk.Delete();
                    }
                    else
                    {
                        // The split is driven by the cursor offset m_iActiveRecordIndex rather
                        // than recordindex, and m_split moves the cursor to whichever half holds
                        // that offset.
                        m_split(pDBChunk, pNewChunk, m_iActiveRecordIndex);

                        // m_pActiveChunk stays valid after this release because SetActiveChunk
                        // inside m_split holds a reference to the active half.
                        if (pNewChunk != null && pNewChunk.ReleaseObject() == 0)
                            pNewChunk.Delete();

                        m_pActiveChunk.InsertRecord(m_iActiveRecordIndex, data);
                    }
                }
            }
        }

        void m_split(gtDBChunk pDBFromChunk, gtDBChunk pDBToChunk, int index)
        {
            int i;
            int j = pDBFromChunk.GetTotalCount();
            // Half the capacity rounded down: capacity 9 gives (9 - 1) / 2 = 4, so records 4 to 8
            // move and records 0 to 3 stay.
            int n = (j - j % 2) / 2;
            int m = n;

            // One temporary record buffer is reused for every moved record and freed before the
            // deletes.
            void* data = Module1.@new((uint)m_iRecordSize);

            // sposto la seconda meta dei records nella nuova chunk
            for (j = 0; m < pDBFromChunk.GetTotalCount(); ++m, ++j)
            {
                pDBFromChunk.GetRecord(m, data);
                pDBToChunk.InsertRecord(j, data);
            }

            Module1.delete(data);

            // cancello i records inseriti nella nuova chunk
            for (i = pDBFromChunk.GetTotalCount() - 1; i >= n; i = i - 1)
            {
                // Deleting from the highest index down keeps the indices still to be deleted from
                // shifting.
                pDBFromChunk.DeleteRecord(i);
            }

            // With capacity 8 and n of 4, offset 4 stays in the source as the append slot after
            // its 4 kept records. Offset 6 moves to offset 2 in the new chunk, recorded one list
            // position later.
            if (index <= n)
            {
                SetActiveChunk(m_iActiveChunkIndex, pDBFromChunk, index);
            }
            else // trovo dopo lo split
            {
                SetActiveChunk(m_iActiveChunkIndex + 1, pDBToChunk, index - n);
            }
        }

        void m_set_last_index(int iLastIndex)
        {
            // Sets the cached global index only; the caller must keep it consistent with
            // m_iActiveRecordIndex, since m_find_chunk derives the active block's start from both.
            m_iLastIndex = iLastIndex;
        }

        public void Delete()
        {
            // As in gtDBChunk, the finalizer is suppressed and cleanup runs once, here.
            GC.SuppressFinalize(this);
            OnFinalize();
        }
    }
}
