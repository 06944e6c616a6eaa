/*
 * Exposes an ESRI-style shape file through the internal gtShapeFile: open in read, write or append
 * mode, read or write Shape records, seek, and read the type and bounding box. Each member
 * forwards one call and then checks the inner error number, which turns a failure into an
 * exception.
 */
namespace GpsShapeNET
{
	/// <summary>
	/// The numbers are the shape type codes of the shapefile format and are cast to and from int at
	/// the inner boundary.
	/// </summary>
	public enum ShapeFileType
	{
		SHAPE_TYPE_MULTI_MATCH=31,
		SHAPE_TYPE_MULTIPOINT_M=28,
		SHAPE_TYPE_POLYGON_M=25,
		SHAPE_TYPE_POLYLINE_M=23,
		SHAPE_TYPE_POINT_M=21,
		SHAPE_TYPE_MULTIPOINT_Z=18,
		SHAPE_TYPE_POLYGON_Z=15,
		SHAPE_TYPE_POLYLINE_Z=13,
		SHAPE_TYPE_POINT_Z=11,
		SHAPE_TYPE_MULTIPOINT=8,
		SHAPE_TYPE_POLYGON=5,
		SHAPE_TYPE_POLYLINE=3,
		SHAPE_TYPE_POINT=1,
		SHAPE_NULL_SHAPE=0
	}

	/// <summary>
	/// Passed to the inner Open as its int value.
	/// </summary>
	public enum FileMode
	{ 
		FILE_APPEND = 3,
		FILE_WRITE = 2,
		FILE_READ = 1 
	}

	public partial class ShapeFile
	{
		private gtShapeFile m_gtShapeFile;

		/// <summary>
		/// Turns an error the inner file recorded into an exception with its text.
		/// </summary>
		private unsafe void m_check_error()
		{
			if (m_gtShapeFile.GetErrNum() != 0)
				throw new System.Exception(new string(m_gtShapeFile.GetErrDesc()));
		}

		public ShapeFile()
		{
			m_gtShapeFile = new gtShapeFile();
		}

		public ShapeFileType ShapeFileType
		{
			
			get 
			{
				int l_type = m_gtShapeFile.GetShapeFileType();
				m_check_error();
				// The stored int is cast without validation, so a code with no named member still
				// comes back as a ShapeFileType value.
				return (ShapeFileType)l_type;
			}
			
			set 
			{
				m_gtShapeFile.SetShapeFileType((int)value);
				m_check_error();
			}

		}

		public bool ReadOnly
		{
			
			set 
			{
				m_gtShapeFile.SetReadOnly(value);
				m_check_error();
			}
			get 
			{
				bool l_ret;
				l_ret = m_gtShapeFile.GetReadOnly();
				m_check_error();
				return l_ret;
			
			}

		}

		public void GetBoundingBox(out double Xmin, out double Xmax, out double Ymin, out double Ymax, out double Zmin, out double Zmax, out double Mmin, out double Mmax)
		{
			// The outs are zeroed so they are assigned before the by-ref inner call.
			Xmin = Xmax = Ymin = Ymax = Zmin = Zmax = Mmin = Mmax = 0.0;
			m_gtShapeFile.GetBoundingBox(ref Xmin, ref Xmax, ref Ymin, ref Ymax, ref Zmin, ref Zmax, ref Mmin, ref Mmax);
			m_check_error();
		
		}

		public void Open(string FileName, FileMode Mode)
		{
			m_gtShapeFile.Open(new gtString(FileName), (int)Mode);
			m_check_error();

		}

		public void Close()
		{
			m_gtShapeFile.Close();
			m_check_error();
		}

		public Shape Read()
		{
			gtShape l_shape;
			Shape l_ret   ;
			l_shape = m_gtShapeFile.Read();
			m_check_error();
			// A null record from the inner file gives null; otherwise the returned gtShape is
			// wrapped without a copy.
			if (l_shape != null)
				l_ret = new Shape(l_shape);
			else
				l_ret = null;

			return l_ret;
		}

		public void Write(Shape Shape)
		{
			gtShape l_shape;
			// The shape's own inner object is passed; null is forwarded for the inner file to
			// reject or handle.
			if (Shape != null)
				l_shape = Shape.GetGtShape();
			else 
				l_shape = null;

			m_gtShapeFile.Write(l_shape);
			m_check_error();
		}

		public void Seek(int Offset)
		{
		
			m_gtShapeFile.Seek(Offset);
			m_check_error();
		}

	}
}
