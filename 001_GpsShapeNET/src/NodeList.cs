/*
 * A doubly linked list of reference-counted gtObject items, reached by 1-based index or by each
 * object's handle, with one shared cursor for walking it. Insert adds a reference to the object.
 * Remove, Clear and Close drop that reference and dispose the object once its count reaches zero.
 * Every getter that returns an object adds a reference, which the caller then holds. Inserts and
 * removals move the cursor back to the head, and sorting swaps objects between nodes through a
 * caller-supplied gtICompare without relinking them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace GpsShapeNET
{
	/// <summary>
	/// One link of the list; it holds a referenced object plus the priority given when it was
	/// inserted by priority (0 otherwise).
	/// </summary>
	internal class gt_node
	{
		public gt_node				next;
		public gt_node				prev;

		public gtObject				@object;

		public int				priority;		//used when list is sorted

		/// ------------------------------------

		public void Close()
		{
			// Touches neither the object nor the links, so callers release and clear @object
			// before calling this.
			GC.SuppressFinalize(this);
		}
	}


	/// <summary>
	/// The list counts positions from 1; index 0 is never a valid position, and handle or index
	/// lookups walk the links from m_first each time.
	/// </summary>
	internal class gtLinkedList : gtObject
	{
		/// it's much easier to be 'fixed' and know the next element


		gt_node					m_first;
		gt_node					m_last;
		/// <summary>
		/// Cursor used by First, Next, Prev, Last and Current; Insert and Remove reset it to
		/// m_first, so a walk in progress restarts after any change.
		/// </summary>
		gt_node					m_current;
		/// <summary>
		/// Kept in step by Insert and Remove and read by the priority search and index checks, so
		/// it must match the real number of nodes.
		/// </summary>
		int					m_count;



		/// ------------------------------------

		public gtLinkedList()
		{
			bool constructed = false;
			try
			{
				m_first=null;
				m_last=null;
				m_current=null;
				m_count=0;
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		/// ------------------------------------

		public override void Close()
		{
			// Releases each node's object, disposing it only when no other reference remains, then
			// empties the list.
			gt_node node=m_first;

			if(node!=null) do
			{
				gt_node next=node.next;
                gtObject obj = node.@object;
                if (obj != null)
                {
                    //Release the object
                    int referenceCount = obj.ReleaseObject();
                    if (referenceCount == 0)
                    {
                        gtObject objRelease = node.@object;
                        if (objRelease !=null)
                        {
                            objRelease.Dispose();
                        }

                    }
                    node.@object = null;
                }
                if(node!=null) node.Close();
				node=next;
			}while(node!=null);

			// After this the list is empty and may be filled again.
			m_first = null;
			m_last = null;
			m_current = null;
			m_count = 0;
		}

		public void CloseItems() //does not free self (use close for that)
		{
			gt_node node=m_first;

			if(node!=null) do
			{
				// Closes each object in place without releasing references or unlinking nodes, so
				// the list still holds them.
				node.@object.Close();
				node=node.next;
			}while(node!=null);
		}

		//remove by handle of object
		/// ------------------------------------

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Remove(gtObject obj)
		{
			if(obj != null)
				return(Remove(obj.GetHandle()));

			return(false);
		}

		/// ------------------------------------

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Remove(int handle)
		{
			gt_node node;

			// Only the first node whose object has this handle is removed.
			node=m_get_node_by_handle(handle);
			if(node!=null)
			{
				gt_node t1,t2;
				/// unlink it
				t1 = node.next;
				t2 = node.prev;

				// When the node is the tail, m_last moves back to its predecessor, or both ends
				// become null if it was the only node.
				if (t1 == null)
				{
					if (t2 == null)
					{
						m_first = null;
						m_last = null;
					}
					else
					{
						m_last = t2;
						t2.next = null;
					}
				}
				else
				{
					t1.prev = t2;
				}

				// When the node is the head, m_first moves to its successor and that successor
				// loses its back link.
				if (t2 == null)
				{
					m_first = t1;
					if (t1 != null) t1.prev = null;
				}
				else
				{
					t2.next = t1;
				}

				gtObject o;
                gtObject obj = node.@object;
                if (obj != null)
                {
                    int referenceCount = obj.ReleaseObject();
                    // The object is disposed only if this list held its last reference; otherwise
                    // other holders keep it alive.
                    if (referenceCount == 0)
                    {
                        o = node.@object;
                        if (o != null)
                        {
                            o.Dispose();
                        }
                    }
                    node.@object = null;
                }

                node.Close();
                m_count--;
                m_current = m_first;
                return (true);
            }

			return(false);
		}


		/// ------------------------------------

		public void Insert(gtObject node)
		{
			// With -1 the index is out of range, so the object is appended at the end.
			Insert(node,-1,false);
		}

		/// ------------------------------------

		public void Insert(gtObject node,int index)
		{
			// index is a 1-based position: 0 and 1 prepend, 2 to Count place the object at that
			// position, and any other value appends.
			Insert(node,index,false);
		}


		/// ------------------------------------

		public void Insert(gtObject node,int priority,[MarshalAs(UnmanagedType.U1)] bool use_priority)
		{
			int real_index;
			gt_node n,n2;
			int y;

			// A null object is ignored and gets no reference.
			if(node==null) return;

			n = new gt_node();

			/// count up
			node.AddReference();

			/// the gt_node deletes node at close time
			n.@object =  node;
			n.next = null;
			// priority is stored only in priority mode; in index mode the same argument is a
			// position and the node keeps 0.
			n.priority = (!use_priority ? 0 : priority);

			if(use_priority)
			{
				/// need to find where to put this sucker
				y=1;
				gt_node m;
				int i;

				// Finds the first position y whose node has a strictly larger priority; ties stay
				// ahead of the new node. Example: priorities 1,3,5 and a new 3 gives y=3, so the
				// result is 1,3,3,5. If no node is larger, y ends at Count+1 and the object is
				// appended.
				if(1 <= m_count )
				{
					do
					{
						m = m_first;
						i=1;
						if(m!=null) while(y!=i)
						{
							i++;
							m=m.next;
							if(m==null) break;
						}

						if(priority < m.priority) break;

						y++;
					}
					while(y <= m_count);
				}
				real_index=y;	/// this must be const once we exit
			}
			else real_index=priority;	/// the end of the list
						
			n2=m_first;
			/// place it and update pointers where needed
			if(n2==null)	/// first node
			{
				m_first = n;
				m_last=n;
				n.prev=null;
			}
			else if( real_index >= 0 && real_index <= m_count )
			{
				gt_node index_node;
				/// you may insert into the 1 postion, prepending
				/// prev is already null, easy!
				switch(real_index)
				{
				case 1:
				case 0:
					n2.prev = n;
					n.next = m_first;
					n.prev = null;
					m_first = n;
					break;

				default:
					// real_index is at least 2 here, so index_node has a predecessor; the new node
					// goes just before it and takes its position.
					index_node=m_get_node_by_index(real_index);

					/// prev node link
					n.prev = index_node.prev;
					index_node.prev.next = n;

					/// index_node will be its next
					n.next = index_node;
					index_node.prev = n;
					break;
				}
			}
			else //put it at the end
			{
				// Covers negative indexes and indexes past Count.
				m_last.next = n;
				n.prev = m_last;
				m_last = n;
			}

			m_count++;
			m_current=m_first;
			}

		/// ------------------------------------

		public void Clear()
		{
			// Has the same effect as Close: each reference is released and the list ends up empty.
			gt_node nodeCloser=m_first;


			if (nodeCloser!=null) do
			{
				/// don't close, just trash it
				gt_node old_node;
                gtObject obj = nodeCloser.@object;
                if (obj != null)
                {
                    //Release the object
                    int referenceCount = obj.ReleaseObject();
                    if (referenceCount == 0)
                    {
                        gtObject objRelease = nodeCloser.@object;
                        if (objRelease != null)
                        {
                            objRelease.Dispose();
                        }

                    }
                    nodeCloser.@object = null;
                }

                old_node = nodeCloser;
				nodeCloser=nodeCloser.next;

				old_node.Close();
			}while(nodeCloser!=null);

			m_first = null;
			m_last = null;
			m_current = null;
			m_count = 0;
		}

		/// ------------------------------------

		public gtObject GetByHandle(int handle)
		{
			gtObject obj;
			gt_node node = m_get_node_by_handle(handle);

			// The caller receives an added reference, and null when no object has this handle.
			obj  = node != null ? node.@object : null;
            if (obj != null) obj.AddReference();
			return(obj);
		}

		/// ------------------------------------

		public gtObject GetByIndex(int index)
		{
			// Returns null for an index below 1 or above Count.
			gt_node node=m_first;
			gtObject o=null;
			int i=1;


			if(node!=null) do
			{
				if(index==i)
				{
					o = node.@object;
					break;
				}
				i++;
				node=node.next;
			}while(node!=null);

			if(o != null) o.AddReference();

			return(o);			

		}	

		/// ------------------------------------

		public int GetHandleByIndex(int index)
		{
			// Adds no reference, since only the handle is returned; 0 means the index was not
			// found.
			gt_node node=m_first;

			int i=1;

			if(node!=null) do
			{
				if(i==index) return (node.@object.GetHandle());
				i++;
				node=node.next;
			}while(node!=null);

			return(0);		
		}

		/// ------------------------------------

		public int GetIndexByHandle(int handle)
		{
			gt_node node;

			// Returns the 1-based position of the first match, or 0 when absent.
			int i=1;

			node=m_first;
			if(node != null) 
			{
				do
				{
					if (node.@object.GetHandle() == handle) return(i);
					node=node.next;
					i++;

				}while(node != null);
			}

			return(0);		
		}

		/// ------------------------------------

		public gtObject First()
		{
			gtObject o;
			gt_node n = m_first;

			m_current = n;
			o = n != null ? n.@object : null;

			if(o != null) o.AddReference();

			return(o);
		}

		/// ------------------------------------

		public gtObject Next()
		{
			gtObject o;
			gt_node n;

			/* move it along but if the list is empty then it's ok to return null */

			n = m_current;
			// From the last node the cursor becomes null and Next returns null; later Next or Prev
			// calls keep returning null until First or Last sets the cursor again.
			if (n != null) m_current = n.next;
			n = m_current;

			o = n != null ? n.@object : null;

			if(o != null) o.AddReference();

			return(o);
		}

		/// ------------------------------------

		public gtObject Prev()
		{
			gtObject o;
			gt_node n;

			n = m_current;
			if (n != null) m_current = n.prev;
			n = m_current;

			o = n != null ? n.@object : null;

			if(o != null) o.AddReference();

			return(o);
		}

		/// ------------------------------------

		public gtObject Last()
		{
			gtObject o;
			gt_node n=m_last;

			m_current=n;
			o = n != null ? n.@object : null;

			if(o != null) o.AddReference();

			return(o);
		}

	
		/// ------------------------------------

		public gtObject Current()
		{
			gtObject o;
			gt_node n = m_current;

			o = n != null ? n.@object : null;

			if(o != null) o.AddReference();

			return(o);
		}

		/// ------------------------------------

		public int Count()
		{
			return(m_count);
		}

		/// ------------------------------------

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Exists(int handle)
		{
			return(m_get_node_by_handle(handle)!=null?true:false);
		}

		/// ------------------------------------

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Exists(gtObject obj)
		{
			if(obj==null) return(false);

			return(m_get_node_by_handle(obj.GetHandle())!=null?true:false);
		}

		/// ------------------------------------
		#region Sorts

		public void InsertionSort(gtICompare func)
		{
			InsertionSort(func,false);
		}

		/// ------------------------------------

		public void InsertionSort(gtICompare func, [MarshalAs(UnmanagedType.U1)] bool desc)
		{
			// Only objects move between nodes; links and each node's priority field stay where
			// they are.
			gt_node n,o,last;

			/* stableish insertion sort - just beleive this is the best one to use :)*/

			if(m_count>1)
			{

				// For each node from the second on, the inner loop walks back to the head and
				// swaps each adjacent pair that is out of order, never stopping early. Example
				// ascending on 3,1,2: the pass at 1 gives 1,3,2 and the pass at 2 gives 1,2,3.
				last = m_first;
				n=last.next;

				if(n!=null) 
				{
					/// for each node from last on (thats why they call it insertion sort)
					do
					{
						o = n.prev;
						last = n;
						if(o!=null) 
						{
							do
							{
								if(desc)
								{
									// Descending swaps when the earlier object compares smaller;
									// equal objects are never swapped in either direction.
									if(func.Compare(o.@object,last.@object) < 0)
									{
										gtObject x;
										/// n is transversing backwards (its the seeker)
										x = last.@object;
										last.@object = o.@object;
										o.@object = x;
									}
								}
								else
								{
									if(func.Compare(o.@object,last.@object) > 0)
									{
										gtObject x;
										/// n is transversing backwards (its the seeker)
										x = last.@object;
										last.@object = o.@object;
										o.@object = x;
									}
								}

								// Steps the pair one node toward the head, so an object that was
								// swapped is compared again with the node before it.
								last = o;
								o = o.prev;
							}while(o!=null);
						}
				
						n=n.next;

					}while(n!=null);
				}
			}
		}

		#endregion
		/// ------------------------------------
		#region Find
		/// generic find
		public gtObject FindObject(gtICompare func, gtObject target)
		{
			gtObject obj;
			gt_node node;

			node=m_first;
			obj=null;

			if(node != null) 
			{
				do
				{
					obj=node.@object;

					// The list object is passed first and target second; the first node comparing
					// equal wins.
					if(func.Compare(obj,target)==0) break;

					node=node.next;
					obj=null;
				}
				while(node != null);
			}
			if(obj != null) obj.AddReference();
			return(obj);
		}
		#endregion
		/// ------------------------------------

		private gt_node m_get_node_by_handle(int handle)
		{
			gt_node node;

			// Reads the object of every node it passes, so it relies on Insert never storing a
			// null object.
			node=m_first;

			/// position may be at the end
			if(node!=null)
				while(node.@object.GetHandle() != handle)
				{
					node=node.next;
					if(node==null) break;
				}
			

			return(node);
		}

		/// ------------------------------------

		private gt_node m_get_node_by_index(int index)
		{
			// Example: index 3 on a five-node list returns the third node; index 0 or 6 walks off
			// the end and returns null.
			gt_node node=m_first;

			int i=1;

			if(node!=null) while(index!=i)
			{
				i++;
				node=node.next;
				if(node==null) break;
			}

			return(node);
		}

		/// ------------------------------------
	}
}
