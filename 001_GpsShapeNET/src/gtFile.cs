using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GpsShapeNET
{
	internal partial class gtFile : gtObject
	{
		private const int FILE_BEGIN = 0;
		private const int FILE_CURRENT = 1;
		private const int FILE_END = 2;

		/// <summary>
		/// Null means no file is open, and Close and IsOpened depend on that.
		/// </summary>
		private FileStream m_handle;
		private int	m_buffer_size;
		private unsafe sbyte* m_buffer;
		private int	m_buffer_inx;
		private int	m_buffer_fill_cnt;
		private int	m_buffer_start_in_file;
		private bool	m_valid_data_in_buffer;

		public unsafe gtFile()
		{
			m_handle = null;
			m_buffer_size = 0;
			m_buffer = null;
			m_buffer_inx = 0;
			m_buffer_fill_cnt = 0;
			m_buffer_start_in_file = 0;
			m_valid_data_in_buffer = false;
		}

		public override void Close()
		{
			FileStream l_handle;
			m_clear_err();

			l_handle = m_handle;
			if (l_handle != null)
			{
				NativeMethods.CloseHandleXP(l_handle);
				m_handle = null;
			}
			m_valid_data_in_buffer = false;
		}

		public bool IsOpened()
		{
			if (m_handle == null)
				return false;
			else
				return true;
		}

		public unsafe int Read(void* buf, int len)
		{
			int res_len;
			sbyte* char_in_p;
			sbyte* char_out_p;
			int buffer_left;
			int* int_in_p;
			int* int_out_p;
			int n;
			int fill_cnt;

			m_clear_err();
			res_len = len;

			// The buffer is refilled only for reads smaller than half its size; larger reads go
			// straight to the file. m_buffer_start_in_file records where the buffer begins, so the
			// real file position can be worked out again later.
			if ((!m_valid_data_in_buffer) && (m_buffer != null) && (len < (m_buffer_size >> 1)))
			{
				m_buffer_start_in_file = NativeMethods.SetFilePointer(m_handle, 0, 0, FILE_CURRENT);
				m_buffer_fill_cnt = m_read_from_file(m_buffer, m_buffer_size);
				m_buffer_inx = 0;
				m_valid_data_in_buffer = true;
			}

			if (m_valid_data_in_buffer)
			{
				fill_cnt = m_buffer_fill_cnt;
				n = m_buffer_inx;
				buffer_left = fill_cnt - n;

				// A full buffer that cannot cover the request falls back to reading the file
				// directly. A short fill means the end of the file was reached, so the request is
				// cut down to whatever bytes are left.
				if ((len <= buffer_left) || (fill_cnt != m_buffer_size))
				{
					if (len > buffer_left)
						res_len = buffer_left;

					// Lengths that are a multiple of 4 are copied one int at a time; for example
					// 12 bytes take 3 passes. Other lengths are copied byte by byte.
					if (res_len % 4 == 0)
					{
						int_in_p = (int*)(m_buffer + n);
						int_out_p = (int*)buf;

						if (res_len > 0)
						{
							for (n = (res_len - 1 >> 2) + 1; ; n--)
							{
								*int_out_p = *int_in_p;
								int_out_p = 1 + int_out_p;
								int_in_p = 1 + int_in_p;
								if (n == 1) break;
							}
						}
					}
					else
					{
						char_in_p = m_buffer + n;
						char_out_p = (sbyte*)buf;

						if (res_len > 0)
						{
							for (n = res_len; ; n--)
							{
								*char_out_p = *char_in_p;
								char_out_p = 1 + char_out_p;
								char_in_p = 1 + char_in_p;
								if (n == 1) break;
							}
						}
					}

					m_buffer_inx += res_len;
				}
				else
					res_len = m_read_from_file(buf, len);
			}
			else
				res_len = m_read_from_file(buf, len);

			return res_len;
		}

		public unsafe int Write(gtString str)
		{
			return Write(str.CharString(), str.Len());
		}

		public void Flush()
		{
			NativeMethods.FlushFileBuffers(m_handle);
		}

		public bool Eof()
		{
			int l_cur_pos, l_len, l_buffer_size;

			m_clear_err();

			if (m_valid_data_in_buffer)
			{
				l_buffer_size = m_buffer_fill_cnt;

				// A buffer that was only partly filled means the file ended inside it, so end of
				// file is reached once the index passes the fill count.
				if (l_buffer_size == m_buffer_size)
				{
					if (m_buffer_inx < l_buffer_size)
						return false;

					// A full buffer that has been used up may still have file data after it, so
					// the file pointer is moved back to the logical position and the file itself
					// is checked.
					m_file_direct();
				}
				else return m_buffer_inx >= l_buffer_size;
			}

			l_cur_pos = NativeMethods.SetFilePointer(m_handle, 0, 0, FILE_CURRENT);
			l_len = NativeMethods.SetFilePointer(m_handle, 0, 0, FILE_END);
			// Moves the pointer back after measuring the length, so checking for end of file does
			// not move the read position.
			NativeMethods.SetFilePointer(m_handle, l_cur_pos, 0, FILE_BEGIN);

			if (l_cur_pos == l_len)
				return true;

			return false;
		}

		public bool Bof()
		{
			m_clear_err();
			m_file_direct();

			if (NativeMethods.SetFilePointer(m_handle, 0, 0, FILE_CURRENT) > 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Opens an existing file, for reading only when read_only is set. The read buffer is made
		/// on the first open, so reads are buffered from then on.
		/// </summary>
		public void Open(gtString name, bool read_only)
		{
			m_open(name, System.IO.FileMode.Open, read_only ? FileAccess.Read : FileAccess.ReadWrite);
		}

		/// <summary>
		/// Creates the file, or empties it when it already exists.
		/// </summary>
		public void Create(gtString name)
		{
			m_open(name, System.IO.FileMode.Create, FileAccess.ReadWrite);
		}

		public unsafe int Write(void* buf, int len)
		{
			byte[] l_data;

			m_clear_err();
			m_file_direct();

			l_data = new byte[len];
			Marshal.Copy((IntPtr)buf, l_data, 0, len);
			m_handle.Write(l_data, 0, len);
			return len;
		}

		/// <summary>
		/// Moves the file pointer as SetFilePointer does (from is FILE_BEGIN, FILE_CURRENT or
		/// FILE_END) and returns the new position.
		/// </summary>
		public int Seek(int pos, int from)
		{
			m_clear_err();
			m_file_direct();

			return NativeMethods.SetFilePointer(m_handle, pos, 0, from);
		}

		private unsafe void m_open(gtString name, System.IO.FileMode mode, FileAccess access)
		{
			Close();

			try
			{
				m_handle = new FileStream(name.TString(), mode, access, FileShare.Read);
			}
			catch (Exception ex)
			{
				// The same code as every other failure of the managed layer beneath.
				gtString l_desc = new gtString(ex.Message);
				m_set_err(10005, l_desc.CharString());
				l_desc.Dispose();
				return;
			}

			if (m_buffer == null)
			{
				m_buffer_size = 4096;
				m_buffer = (sbyte*)Module1.@new((uint)m_buffer_size);
			}
		}

		/// <summary>
		/// Reads straight from the file. A buffered read leaves the OS file pointer at the end of
		/// the buffer, so it is first put back to the logical position.
		/// </summary>
		private unsafe int m_read_from_file(void* buf, int len)
		{
			byte[] l_data;
			int l_read;

			m_file_direct();

			l_data = new byte[len];
			l_read = m_handle.Read(l_data, 0, len);
			Marshal.Copy(l_data, 0, (IntPtr)buf, l_read);
			return l_read;
		}

		protected override unsafe void OnFinalize()
		{
			base.OnFinalize();
			Module1.delete(m_buffer);
			m_buffer = null;
		}

		/// <summary>
		/// Sets the OS file pointer to the logical read position, which is the buffer start plus
		/// the bytes already used, and drops the buffer. The buffered file pointer runs ahead of
		/// what callers have read.
		/// </summary>
		private void m_file_direct()
		{
			if (m_valid_data_in_buffer)
			{
				NativeMethods.SetFilePointer(m_handle, m_buffer_inx + m_buffer_start_in_file, 0, FILE_BEGIN);
				m_valid_data_in_buffer = false;
			}
		}
	}
}
