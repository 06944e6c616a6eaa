using System.IO;
using System.Net;

namespace GpsShapeNET
{
	/// <summary>
	/// The file half of gtShapeFile: the main file (.shp) holds the records, the index file (.shx)
	/// their offsets. File codes, lengths and record headers are big-endian, everything else is
	/// little-endian. Lengths and offsets count 16-bit words; a header is 100 bytes (50 words).
	/// </summary>
	internal partial class gtShapeFile
	{
		private const int FILE_BEGIN = 0;
		private const int FILE_END = 2;
		private const int FILE_CODE = 9994;
		private const int FILE_VERSION = 1000;
		/// <summary>
		/// Errors of the shapefile itself (mode, header, record number); failures of the file
		/// beneath keep their own code.
		/// </summary>
		private const short SHAPEFILE_ERR = 10006;
		private int m_iShapeBuffSize;

		/// <summary>
		/// Opens name with the extension .shp and its index with .shx. FILE_WRITE creates both and
		/// takes the type set before; FILE_READ and FILE_APPEND take type, bounds and count from
		/// the headers, and FILE_APPEND writes after the last record.
		/// </summary>
		public unsafe void Open(gtString fileName, int mode)
		{
			gtString l_main, l_index;
			bool l_read_only, l_point, l_parts;

			Close();
			if (m_bReadOnly && mode != (int)FileMode.FILE_READ)
			{
				m_set_error("The shapefile is read-only.");
				return;
			}

			m_iFileMode = mode;
			m_pFileName = fileName;
			m_pFileName.AddReference();
			l_main = new gtString(Path.ChangeExtension(fileName.TString(), ".shp"));
			l_index = new gtString(Path.ChangeExtension(fileName.TString(), ".shx"));
			m_pMainFile = new gtFile();
			m_pIndexFile = new gtFile();

			if (mode == (int)FileMode.FILE_WRITE)
			{
				m_pMainFile.Create(l_main);
				m_pIndexFile.Create(l_index);
			}
			else
			{
				l_read_only = (mode == (int)FileMode.FILE_READ);
				m_pMainFile.Open(l_main, l_read_only);
				m_pIndexFile.Open(l_index, l_read_only);
			}
			l_main.Dispose();
			l_index.Dispose();

			if (m_copy_err(m_pMainFile) == 0 && m_copy_err(m_pIndexFile) == 0 && mode != (int)FileMode.FILE_WRITE)
			{
				m_iMainFileLength = m_read_header(m_pMainFile);
				if (m_err_num == 0)
					m_iIndexFileLength = m_read_header(m_pIndexFile);
			}
			if (m_err_num != 0)
			{
				m_pMainFile.Close();
				m_pIndexFile.Close();
				return;
			}
			m_bMainFileOpen = true;
			m_bIndexFileOpen = true;
			m_layout(m_iShapeFileType, out l_point, out l_parts, out m_bZType, out m_bMType);

			if (mode == (int)FileMode.FILE_WRITE)
			{
				m_iFileCode = FILE_CODE;
				m_iFileVersion = FILE_VERSION;
				m_iMainFileLength = 50;
				m_iIndexFileLength = 50;
				// Keeps the room for the headers; Close writes them again with the final values.
				m_write_header(m_pMainFile, m_iMainFileLength);
				m_write_header(m_pIndexFile, m_iIndexFileLength);
			}
			m_iNumberOfShapes = (m_iIndexFileLength - 50) / 4;
			m_iRecordNumber = 1;
		}

		/// <summary>
		/// Reads the record at the file position; its record number becomes the ShapeID. Null
		/// at the end of the file, which is not an error.
		/// </summary>
		public unsafe gtShape Read()
		{
			int* l_head = stackalloc int[2];
			gtShape l_shape;

			m_clear_err();
			if (!m_bMainFileOpen)
			{
				m_set_error("The shapefile is not open.");
				return null;
			}

			if (m_pMainFile.Read(l_head, 8) != 8)
				return null;
			m_iRecContentLength = m_be(l_head[1]) * 2;
			m_size_buffer(m_iRecContentLength);
			if (m_pMainFile.Read(m_pShapeBuff, m_iRecContentLength) != m_iRecContentLength)
			{
				m_set_error("The shapefile ends inside a record.");
				return null;
			}

			l_shape = m_decode();
			l_shape.SetShapeID(m_be(l_head[0]));
			m_iRecordNumber = m_be(l_head[0]) + 1;
			return l_shape;
		}

		/// <summary>
		/// Appends the shape as a record of the file's type, and its entry to the index. A shape
		/// without nodes is written as a null shape; a point record holds one node.
		/// </summary>
		public unsafe void Write(gtShape pShape)
		{
			int* l_entry = stackalloc int[2];
			int l_len;

			m_clear_err();
			if (pShape == null || !m_bMainFileOpen || m_iFileMode == (int)FileMode.FILE_READ)
			{
				m_set_error("There is no shape, or the shapefile is not open for writing.");
				return;
			}

			l_len = m_encode(pShape);
			if (l_len < 0)
				return;
			// A null record does not count towards the bounds.
			if (l_len > 4)
				m_update_bounding_box(pShape);

			((int*)m_pShapeBuff)[0] = m_be(m_iNumberOfShapes + 1);
			((int*)m_pShapeBuff)[1] = m_be(l_len / 2);
			l_entry[0] = m_be(m_iMainFileLength);
			l_entry[1] = m_be(l_len / 2);

			m_pMainFile.Seek(0, FILE_END);
			m_pMainFile.Write(m_pShapeBuff, l_len + 8);
			m_pIndexFile.Seek(0, FILE_END);
			m_pIndexFile.Write(l_entry, 8);

			m_iMainFileLength += 4 + l_len / 2;
			m_iIndexFileLength += 4;
			++m_iNumberOfShapes;
		}

		/// <summary>
		/// Moves to record offset, counted from 0, so that the next Read returns it.
		/// </summary>
		public unsafe void Seek(int offset)
		{
			int* l_entry = stackalloc int[2];

			m_clear_err();
			if (!m_bIndexFileOpen || offset < 0 || offset >= m_iNumberOfShapes)
			{
				m_set_error("There is no such record in the shapefile.");
				return;
			}

			m_pIndexFile.Seek(100 + 8 * offset, FILE_BEGIN);
			m_pIndexFile.Read(l_entry, 8);
			m_pMainFile.Seek(m_be(l_entry[0]) * 2, FILE_BEGIN);
			m_iRecordNumber = offset + 1;
		}

		/// <summary>
		/// Which parts a record of this type holds. Z types may also hold measures.
		/// </summary>
		private static void m_layout(int type, out bool point, out bool parts, out bool z, out bool m)
		{
			point = (type % 10 == 1 && type != (int)ShapeFileType.SHAPE_TYPE_MULTI_MATCH);
			parts = (type % 10 == 3 || type % 10 == 5 || type == (int)ShapeFileType.SHAPE_TYPE_MULTI_MATCH);
			z = ((type > 10 && type < 20) || type == (int)ShapeFileType.SHAPE_TYPE_MULTI_MATCH);
			m = (type > 10);
		}

		/// <summary>
		/// Puts the record content after an 8-byte room for the record header in m_pShapeBuff and
		/// returns its length in bytes, or -1 with an error set. The shape's cursor is left where
		/// it was.
		/// </summary>
		private unsafe int m_encode(gtShape pShape)
		{
			double l_Xmin = 0.0, l_Xmax = 0.0, l_Ymin = 0.0, l_Ymax = 0.0, l_Zmin = 0.0, l_Zmax = 0.0, l_Mmin = 0.0, l_Mmax = 0.0;
			int l_type, l_parts, l_nodes, l_len, l_off, l_part_index, l_node_index, p, n, i;
			bool l_point, l_has_parts, l_z, l_m;
			int[] l_start;
			double[] l_x, l_y, l_zv, l_mv;

			l_nodes = pShape.GetTotalNodeCount();
			l_parts = pShape.GetPartCount();
			l_type = (l_nodes == 0) ? (int)ShapeFileType.SHAPE_NULL_SHAPE : m_iShapeFileType;
			m_layout(l_type, out l_point, out l_has_parts, out l_z, out l_m);
			if (l_point && l_nodes > 1)
			{
				m_set_error("A point record holds one node.");
				return -1;
			}

			l_start = new int[l_parts];
			l_x = new double[l_nodes];
			l_y = new double[l_nodes];
			l_zv = new double[l_nodes];
			l_mv = new double[l_nodes];
			l_part_index = pShape.GetPartIndex();
			l_node_index = pShape.GetNodeIndex();
			for (p = 0, i = 0; p < l_parts; p++)
			{
				pShape.SetPartIndex(p);
				l_start[p] = i;
				for (n = 0; n < pShape.GetNodeCount(); n++, i++)
				{
					pShape.SetNodeIndex(n);
					l_x[i] = pShape.GetX();
					l_y[i] = pShape.GetY();
					l_zv[i] = pShape.GetZ();
					l_mv[i] = pShape.GetM();
				}
			}
			if (l_parts > 0)
			{
				pShape.SetPartIndex(l_part_index);
				pShape.SetNodeIndex(l_node_index);
			}
			pShape.GetBoundingBox(ref l_Xmin, ref l_Xmax, ref l_Ymin, ref l_Ymax, ref l_Zmin, ref l_Zmax, ref l_Mmin, ref l_Mmax);

			l_len = 4;
			if (l_type != (int)ShapeFileType.SHAPE_NULL_SHAPE)
			{
				l_len += l_point ? 16 : 36 + 16 * l_nodes;
				if (l_has_parts) l_len += 4 + 4 * l_parts * (l_type == (int)ShapeFileType.SHAPE_TYPE_MULTI_MATCH ? 2 : 1);
				if (l_z) l_len += (l_point ? 0 : 16) + 8 * l_nodes;
				if (l_m) l_len += (l_point ? 0 : 16) + 8 * l_nodes;
			}
			m_size_buffer(l_len + 8);

			l_off = 8;
			m_put(ref l_off, l_type);
			if (l_type == (int)ShapeFileType.SHAPE_NULL_SHAPE)
				return l_len;

			if (!l_point)
			{
				m_put(ref l_off, l_Xmin);
				m_put(ref l_off, l_Ymin);
				m_put(ref l_off, l_Xmax);
				m_put(ref l_off, l_Ymax);
			}
			if (l_has_parts)
				m_put(ref l_off, l_parts);
			if (!l_point)
				m_put(ref l_off, l_nodes);
			for (p = 0; l_has_parts && p < l_parts; p++)
				m_put(ref l_off, l_start[p]);
			// A shape keeps no part types, so a multipatch part is written as a plain ring (5).
			for (p = 0; l_type == (int)ShapeFileType.SHAPE_TYPE_MULTI_MATCH && p < l_parts; p++)
				m_put(ref l_off, 5);
			for (i = 0; i < l_nodes; i++)
			{
				m_put(ref l_off, l_x[i]);
				m_put(ref l_off, l_y[i]);
			}
			if (l_z) m_put_values(ref l_off, l_point, l_Zmin, l_Zmax, l_zv, l_nodes);
			if (l_m) m_put_values(ref l_off, l_point, l_Mmin, l_Mmax, l_mv, l_nodes);
			return l_len;
		}

		/// <summary>
		/// Builds a shape from the record content in m_pShapeBuff, by the type the record gives.
		/// A null record gives an empty shape.
		/// </summary>
		private unsafe gtShape m_decode()
		{
			gtShape l_shape;
			int l_type, l_parts, l_nodes, p, i;
			bool l_point, l_has_parts, l_z, l_m;
			int[] l_start;
			double[] l_x, l_y, l_zv, l_mv;

			l_shape = new gtShape();
			m_iReadBytes = 0;
			l_type = m_get_int();
			if (l_type == (int)ShapeFileType.SHAPE_NULL_SHAPE)
				return l_shape;
			m_layout(l_type, out l_point, out l_has_parts, out l_z, out l_m);

			// The record's box is skipped; the shape works out its own.
			if (!l_point)
				m_iReadBytes += 32;
			l_parts = l_has_parts ? m_get_int() : 1;
			l_nodes = l_point ? 1 : m_get_int();
			l_start = new int[l_parts + 1];
			for (p = 0; l_has_parts && p < l_parts; p++)
				l_start[p] = m_get_int();
			l_start[l_parts] = l_nodes;
			// Part types of a multipatch have no place in a shape.
			if (l_type == (int)ShapeFileType.SHAPE_TYPE_MULTI_MATCH)
				m_iReadBytes += 4 * l_parts;

			l_x = new double[l_nodes];
			l_y = new double[l_nodes];
			l_zv = new double[l_nodes];
			l_mv = new double[l_nodes];
			for (i = 0; i < l_nodes; i++)
			{
				l_x[i] = m_get_double();
				l_y[i] = m_get_double();
			}
			if (l_z)
				m_get_values(l_point, l_zv);
			// The measures of a Z type are there only if the record goes on after the Z values.
			m_bMeasureSpecified = (l_m && m_iReadBytes < m_iRecContentLength);
			if (m_bMeasureSpecified)
				m_get_values(l_point, l_mv);

			l_shape.SetFixedSize(true);
			l_shape.FixedPartCount(l_parts);
			for (p = 0; p < l_parts; p++)
			{
				l_shape.FixedNodeCount(p, l_start[p + 1] - l_start[p]);
				l_shape.SetPartIndex(p);
				for (i = l_start[p]; i < l_start[p + 1]; i++)
				{
					l_shape.SetNodeIndex(i - l_start[p]);
					l_shape.SetNode(l_x[i], l_y[i], l_zv[i], l_mv[i]);
				}
			}
			if (l_parts > 0)
				l_shape.SetPartIndex(0);
			l_shape.SetFixedSize(false);
			return l_shape;
		}

		/// <summary>
		/// Reads a 100-byte header, loads type and bounds from it and returns the file length in
		/// words. Sets an error when the file code or version is not that of a shapefile.
		/// </summary>
		private unsafe int m_read_header(gtFile pFile)
		{
			sbyte* l_head = stackalloc sbyte[100];
			double* l_box = (double*)(l_head + 36);

			if (pFile.Read(l_head, 100) != 100)
			{
				m_set_error("The shapefile header is missing.");
				return 0;
			}
			m_iFileCode = m_be(((int*)l_head)[0]);
			m_iFileVersion = ((int*)l_head)[7];
			if (m_iFileCode != FILE_CODE || m_iFileVersion != FILE_VERSION)
			{
				m_set_error("The file is not a shapefile.");
				return 0;
			}

			m_iShapeFileType = ((int*)l_head)[8];
			m_set_boundingbox(l_box[0], l_box[2], l_box[1], l_box[3], l_box[4], l_box[5], l_box[6], l_box[7]);
			return m_be(((int*)l_head)[6]);
		}

		/// <summary>
		/// Writes the 100-byte header at the start of pFile. Z and M bounds are 0 for types
		/// without them.
		/// </summary>
		private unsafe void m_write_header(gtFile pFile, int iLength)
		{
			sbyte* l_head = stackalloc sbyte[100];
			int* l_int = (int*)l_head;
			double* l_box = (double*)(l_head + 36);

			for (int i = 0; i < 25; i++)
				l_int[i] = 0;
			l_int[0] = m_be(m_iFileCode);
			l_int[6] = m_be(iLength);
			l_int[7] = m_iFileVersion;
			l_int[8] = m_iShapeFileType;
			l_box[0] = m_dMinX;
			l_box[1] = m_dMinY;
			l_box[2] = m_dMaxX;
			l_box[3] = m_dMaxY;
			l_box[4] = m_bZType ? m_dMinZ : 0.0;
			l_box[5] = m_bZType ? m_dMaxZ : 0.0;
			l_box[6] = m_bMType ? m_dMinM : 0.0;
			l_box[7] = m_bMType ? m_dMaxM : 0.0;

			pFile.Seek(0, FILE_BEGIN);
			pFile.Write(l_head, 100);
		}

		private unsafe void m_size_buffer(int size)
		{
			if (size > m_iShapeBuffSize)
			{
				Module1.delete(m_pShapeBuff);
				m_pShapeBuff = (sbyte*)Module1.@new((uint)size);
				m_iShapeBuffSize = size;
			}
		}

		private unsafe void m_put(ref int off, int v)
		{
			*(int*)(m_pShapeBuff + off) = v;
			off += 4;
		}

		private unsafe void m_put(ref int off, double v)
		{
			*(double*)(m_pShapeBuff + off) = v;
			off += 8;
		}

		/// <summary>
		/// A Z or M block: its range (not for points), then one value per node.
		/// </summary>
		private void m_put_values(ref int off, bool point, double min, double max, double[] v, int count)
		{
			if (!point)
			{
				m_put(ref off, min);
				m_put(ref off, max);
			}
			for (int i = 0; i < count; i++)
				m_put(ref off, v[i]);
		}

		private unsafe int m_get_int()
		{
			int v = *(int*)(m_pShapeBuff + m_iReadBytes);
			m_iReadBytes += 4;
			return v;
		}

		private unsafe double m_get_double()
		{
			double v = *(double*)(m_pShapeBuff + m_iReadBytes);
			m_iReadBytes += 8;
			return v;
		}

		private void m_get_values(bool point, double[] v)
		{
			if (!point)
				m_iReadBytes += 16;
			for (int i = 0; i < v.Length; i++)
				v[i] = m_get_double();
		}

		/// <summary>
		/// Swaps between big-endian and this machine's order; the swap is its own inverse.
		/// </summary>
		private static int m_be(int v)
		{
			return IPAddress.HostToNetworkOrder(v);
		}

		private unsafe void m_set_error(string desc)
		{
			gtString l_desc = new gtString(desc);
			m_set_err(SHAPEFILE_ERR, l_desc.CharString());
			l_desc.Dispose();
		}
	}
}
