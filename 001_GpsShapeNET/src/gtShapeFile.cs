/*
 * Holds the state of a shape file pair: the main and index gtFile objects, their lengths, the
 * shape type, the mode and the running bounding box. As shapes are added, m_update_bounding_box
 * either replaces or widens the stored bounds, and GetBoundingBox reports them. Close writes both
 * headers when both files are open and the mode is not FILE_READ, then closes and releases the
 * files, frees the shape buffer and resets lengths, counts and bounds. Getters and setters clear
 * the error state first, so an error is only reported for the call that made it.
 */
namespace GpsShapeNET
{
	internal partial class gtShapeFile : gtObject
	{
		private gtFile	m_pMainFile;
		private gtFile	m_pIndexFile;
		private int	m_iFileCode;
		private int	m_iFileVersion;
		/// <summary>
		/// Length in 16-bit words, as the shapefile format counts it, including the 50-word
		/// (100-byte) header; m_update_bounding_box compares it with 50 + 6 × m_iNumberOfShapes.
		/// </summary>
		private int	m_iMainFileLength;
		private int	m_iShapeFileType;
		private int	m_iIndexFileLength;
		private double	m_dMinX;
		private double	m_dMaxX;
		private double	m_dMinY;
		private double	m_dMaxY;
		private double	m_dMinZ;
		private double	m_dMaxZ;
		private double	m_dMinM;
		private double	m_dMaxM;
		/// <summary>
		/// Starts true and is set back to true by Close.
		/// </summary>
		private bool	m_bMeasureSpecified;
		private bool	m_bMType;
		private bool	m_bZType;
		private int	m_iFileMode;
		private int	m_iRecordNumber;
		private int	m_iRecContentLength;
		private gtString	m_pFileName;
		/// <summary>
		/// Freed and set to null in Close.
		/// </summary>
		private unsafe sbyte*	m_pShapeBuff;
		private bool	m_bMainFileOpen;
		private bool	m_bIndexFileOpen;
		private int	m_iNumberOfShapes;
		private bool	m_bReadOnly;
		private int	m_iReadBytes;

		public unsafe gtShapeFile()
		{
			m_pMainFile = null;
			m_pIndexFile = null;
			m_iFileCode = 0;
			m_iFileVersion = 0;
			m_iMainFileLength = 0;
			m_iShapeFileType = 0;
			m_iIndexFileLength = 0;
			m_dMinX = 0.0;
			m_dMaxX = 0.0;
			m_dMinY = 0.0;
			m_dMaxY = 0.0;
			m_dMinZ = 0.0;
			m_dMaxZ = 0.0;
			m_dMinM = 0.0;
			m_dMaxM = 0.0;
			m_bMeasureSpecified = true;
			m_bMType = false;
			m_bZType = false;
			// The default mode means that Close on an object that was never opened for writing
			// writes no header.
			m_iFileMode = (int)FileMode.FILE_READ;
			m_iRecordNumber = 1;
			m_iRecContentLength = 0;
			m_pFileName = null;
			m_pShapeBuff = null;
			m_bMainFileOpen = false;
			m_bIndexFileOpen = false;
			m_iNumberOfShapes = 0;
			m_bReadOnly = false;
			m_iReadBytes = 0;
		}

		public int GetShapeFileType()
		{
			m_clear_err();
			return m_iShapeFileType;
		}

		public void SetShapeFileType(int shapeType)
		{
			m_clear_err();
			// Any int is stored as given; no check against the known shape type codes is made.
			m_iShapeFileType = shapeType;
		}

		/// <summary>
		/// The first shape that is not null replaces the file bounds completely, because the zeros
		/// from construction or Close would otherwise be wrongly included in the min/max. Later
		/// shapes only widen the bounds.
		/// </summary>
		private void m_update_bounding_box(gtShape pShape)
		{
			double l_Xmin, l_Xmax, l_Ymin, l_Ymax, l_Zmin, l_Zmax, l_Mmin, l_Mmax;

			l_Xmax = 0.0;
			l_Xmin = 0.0;
			l_Ymax = 0.0;
			l_Ymin = 0.0;
			l_Zmax = 0.0;
			l_Zmin = 0.0;
			l_Mmin = 0.0;
			l_Mmax = 0.0;

			// The shape's own extent, reported through the eight ref values.
			pShape.GetBoundingBox(ref l_Xmin, ref l_Xmax, ref l_Ymin, ref l_Ymax, ref l_Zmin, ref l_Zmax, ref l_Mmin, ref l_Mmax);

			// Depends on m_iNumberOfShapes and m_iMainFileLength not yet counting this shape, so the
			// caller must update the box before it counts it. A null record takes 6 words.
			if (m_iMainFileLength == 50 + 6 * m_iNumberOfShapes)
				m_set_boundingbox(l_Xmin, l_Xmax, l_Ymin, l_Ymax, l_Zmin, l_Zmax, l_Mmin, l_Mmax);
			else
			{
				// For example, if the stored X range is [0, 10] and the new shape spans [-5, 4],
				// MinX becomes -5 and MaxX stays 10.
				if (l_Xmin < m_dMinX) m_dMinX = l_Xmin;
				if (l_Xmax > m_dMaxX) m_dMaxX = l_Xmax;
				if (l_Ymin < m_dMinY) m_dMinY = l_Ymin;
				if (l_Ymax > m_dMaxY) m_dMaxY = l_Ymax;
				if (l_Zmin < m_dMinZ) m_dMinZ = l_Zmin;
				if (l_Zmax > m_dMaxZ) m_dMaxZ = l_Zmax;
				if (l_Mmin < m_dMinM) m_dMinM = l_Mmin;
				if (l_Mmax > m_dMaxM) m_dMaxM = l_Mmax;
			}
		}

		public void GetBoundingBox(ref double Xmin, ref double Xmax, ref double Ymin, ref double Ymax, ref double Zmin, ref double Zmax, ref double Mmin, ref double Mmax)
		{
			m_clear_err();

			// Reports the stored bounds as they are. They are all zero before any shape has been
			// added and after Close.
			Xmin = m_dMinX;
			Xmax = m_dMaxX;
			Ymin = m_dMinY;
			Ymax = m_dMaxY;
			Zmin = m_dMinZ;
			Zmax = m_dMaxZ;
			Mmin = m_dMinM;
			Mmax = m_dMaxM;
		}

		public override unsafe void Close()
		{
			m_clear_err();

			// The headers are written once, here, when the lengths and bounds are final.
			if (m_bMainFileOpen && m_bIndexFileOpen && m_iFileMode != (int)FileMode.FILE_READ)
			{
				// Each file gets its own length, and both use the shared type and bounds.
				m_write_header(m_pMainFile, m_iMainFileLength);
				m_write_header(m_pIndexFile, m_iIndexFileLength);
			}

			if (m_bMainFileOpen)
			{
				if (m_pMainFile != null)
				{
					// The open flags are cleared only when a file object exists to close.
					m_pMainFile.Close();
					m_bMainFileOpen = false;
				}
			}

			if (m_bIndexFileOpen)
			{
				if (m_pIndexFile != null)
				{
					m_pIndexFile.Close();
					m_bIndexFileOpen = false;
				}
			}

			if (m_pMainFile != null)
			{
				// Destroy runs only when this was the last reference, so other holders keep the
				// file object alive.
				if (m_pMainFile.ReleaseObject() == 0)
					m_pMainFile.Destroy();
				m_pMainFile = null;
			}

			if (m_pIndexFile != null)
			{
				if (m_pIndexFile.ReleaseObject() == 0)
					m_pIndexFile.Destroy();
				m_pIndexFile = null;
			}

			if (m_pFileName != null)
			{
				if (m_pFileName.ReleaseObject() == 0)
					m_pFileName.Destroy();
				m_pFileName = null;
			}

			Module1.delete(m_pShapeBuff);
			m_pShapeBuff = null;
			m_iShapeBuffSize = 0;

			// Resets lengths, counts and bounds for the next open. The shape type, read-only flag,
			// file mode and record number are not reset here.
			m_iMainFileLength = 0;
			m_iIndexFileLength = 0;
			m_iFileCode = 0;
			m_iFileVersion = 0;
			m_bMeasureSpecified = true;
			m_bZType = false;
			m_bMType = false;
			m_dMaxM = 0.0;
			m_dMinM = 0.0;
			m_dMaxZ = 0.0;
			m_dMinZ = 0.0;
			m_dMaxY = 0.0;
			m_dMinY = 0.0;
			m_dMaxX = 0.0;
			m_dMinX = 0;
			m_iNumberOfShapes = 0;
		}

		/// <summary>
		/// Only stores the flag; nothing in this code reads it except GetReadOnly.
		/// </summary>
		public void SetReadOnly(bool v)
		{
			m_clear_err();
			m_bReadOnly = v;
		}

		public bool GetReadOnly()
		{
			m_clear_err();
			return m_bReadOnly;
		}

		/// <summary>
		/// Overwrites all eight bounds at once, so the zeros left by construction or Close are
		/// replaced.
		/// </summary>
		private void m_set_boundingbox(double Xmin, double Xmax, double Ymin, double Ymax, double Zmin, double Zmax, double Mmin, double Mmax)
		{
			m_clear_err();

			m_dMinX = Xmin;
			m_dMaxX = Xmax;
			m_dMinY = Ymin;
			m_dMaxY = Ymax;
			m_dMinZ = Zmin;
			m_dMaxZ = Zmax;
			m_dMinM = Mmin;
			m_dMaxM = Mmax;
		}
	}
}
