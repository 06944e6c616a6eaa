/*
 * Wraps an inner gtShape and exposes its node, part, coordinate, datum and geometry operations to
 * .NET callers. Most members forward one call to the inner object and then call m_check_error,
 * which turns a nonzero inner error number into an exception. Position values cross the boundary
 * by conversion: GpsToolsNET.Position is wrapped in a new gtPosition on the way in and converted
 * back with GetNetPosition on the way out, and null passes through as null in both directions.
 * Copies and shapes read from a file come back as new Shape objects wrapping the gtShape the inner
 * call returned.
 */
using System;

namespace GpsShapeNET
{
	public partial class Shape
	{
		/// <summary>
		/// The inner object every member works on. It may come from elsewhere in the assembly
		/// through the internal constructor, so other holders of the same gtShape see changes made
		/// here.
		/// </summary>
		private gtShape m_gtShape;

		/// <summary>
		/// Stores the given reference as is, without copying, so this Shape and the caller share
		/// one inner object.
		/// </summary>
		internal Shape(gtShape p_gtShape)
		{
			m_gtShape = p_gtShape;
		}

		/// <summary>
		/// Starts from a freshly constructed inner shape.
		/// </summary>
		public Shape()
		{
			m_gtShape = new gtShape();
		}
	
		public bool FixedSize
		{
			get
			{
				bool l_ret;
				// As with the other properties, the value is read before the error check, so on
				// failure the exception replaces the returned value.
				l_ret = m_gtShape.GetFixedSize();
				m_check_error();
				return l_ret;
			}
			set
			{
				// The error check follows the set, so a rejected value throws only after the inner
				// call has run.
				m_gtShape.SetFixedSize(value);
				m_check_error();
			}

		}
		
		public bool IsCleanPolygon
		{
			get 
			{
				bool l_ret;
				l_ret = m_gtShape.IsCleanPolygon();
				m_check_error();
				return l_ret;
			}
		}

		public GpsToolsNET.Position Position
		{
			get
			{
				GpsToolsNET.Position l_ret;
				gtPosition l_pos;
				l_pos = m_gtShape.GetPosition();
				m_check_error();
				// A null inner position means the shape has none, and the property then returns
				// null rather than an empty Position.
				if (l_pos != null)
					l_ret = l_pos.GetNetPosition();
				else
					l_ret = null;

				return l_ret;

			}
			set 
			{
				gtPosition l_position;

				// A null value reaches the inner shape as null, and the inner object decides what
				// clearing the position means.
				if (value != null)
					l_position = new gtPosition(value);
				else
					l_position = null;
				
				m_gtShape.SetPosition(l_position);

				m_check_error();
			}
		}
		
		public int NodeID
		{
			get
			{
				int l_ret; 
				l_ret = m_gtShape.GetNodeID();
				m_check_error();
				return l_ret;

			}
		}
		
		public double X
		{
			get 
			{
				double l_ret;
				l_ret = m_gtShape.GetX();
				m_check_error();
				return l_ret;

			}
			set
			{
				
				m_gtShape.SetX(value);
				m_check_error();
			}
		}
		
		public double Y
		{
			get 
			{
				double l_ret;
				l_ret = m_gtShape.GetY();
				m_check_error();
				return l_ret;
			}
			set
			{
				
				m_gtShape.SetY(value);
				m_check_error();
			}
		}

		public double Z
		{
			get 
			{
				double l_ret;
				l_ret = m_gtShape.GetZ();
				m_check_error();
				return l_ret;

			}
			set
			{
				
				m_gtShape.SetZ(value);
				m_check_error();
			}
		}
		
		public double M
		{
			get 
			{
				double l_ret;
				l_ret = m_gtShape.GetM();
				m_check_error();
				return l_ret;
			}
			set
			{
				
				m_gtShape.SetM(value);
				m_check_error();
			}

		}

		public int ShapeID
		{
			get
			{
				int l_ret;
				l_ret = m_gtShape.GetShapeID();
				m_check_error();
				return l_ret;
			}
			set
			{
				m_gtShape.SetShapeID(value);
				m_check_error();
			}
		}
		
		public int NodeIndex
		{
			get 
			{
				int l_ret;
				l_ret = m_gtShape.GetNodeIndex();
				m_check_error();
				return l_ret;
			}
			set
			{
				
				m_gtShape.SetNodeIndex(value);
				m_check_error();

			}
		}
		
		public int PartIndex
		{
			get 
			{
				int l_ret;
				l_ret = m_gtShape.GetPartIndex();
				m_check_error();
				return l_ret;

			}
			set
			{
				
				m_gtShape.SetPartIndex(value);
				m_check_error();
			}
		}

		public int ModifiedCount
		{
			get 
			{
				int l_ret;
				l_ret = m_gtShape.GetModifiedCount();
				m_check_error();
				return l_ret;

			}

		}
		
		public int TotalNodeCount
		{
			get 
			{

				int l_ret;
				l_ret = m_gtShape.GetTotalNodeCount();
				m_check_error();
				return l_ret;

			}
		}
		
		public int NodeCount
		{
			get 
			{
				int l_ret;
				l_ret = m_gtShape.GetNodeCount();
				m_check_error();
				return l_ret;

			}
		}
		
		public int PartCount
		{
			get
			{
				int l_ret;
				l_ret = m_gtShape.GetPartCount();
				m_check_error();
				return l_ret;
			}
		}

		public GpsToolsNET.Position DatumGridTemplate
		{
			get
			{
				GpsToolsNET.Position l_ret;
				gtPosition l_pos;
				l_pos = m_gtShape.GetDatumGridTemplate();
				m_check_error();
				// Same conversion as Position: null from the inner shape stays null, otherwise it
				// becomes a new .NET position.
				if (l_pos == null) 
					l_ret = null;
				else
					l_ret = l_pos.GetNetPosition();

				return l_ret;

			}
			set 
			{
				gtPosition l_position;

				if (value == null)
					l_position = null ;
				else
					l_position = new gtPosition(value);
				
				m_gtShape.SetDatumGridTemplate(l_position);

				m_check_error();
			}
		}


		public bool PixelShape
		{
			get 
			{
				bool l_ret;
				l_ret = m_gtShape.GetPixelShape();
				m_check_error();
				return l_ret;

			}
			set 
			{
				
				m_gtShape.SetPixelShape(value);
				m_check_error();
			}
		}

		public void GetBoundingBox(out double Xmin, out double Xmax, out double Ymin, out double Ymax, out double Zmin, out double Zmax, out double Mmin, out double Mmax)
		{
			// The outs must be assigned before they can be passed by ref to the inner call, so all
			// eight start at zero and keep that value for any bound the inner call leaves
			// untouched.
			Xmin = Xmax = Ymin = Ymax = Zmin = Zmax = Mmin = Mmax = 0.0;
			m_gtShape.GetBoundingBox(ref Xmin,ref Xmax, ref Ymin, ref Ymax, ref Zmin, ref Zmax, ref Mmin, ref Mmax);
			m_check_error();
		}

		public void FixedPartCount(int PartCount)
		{
			m_gtShape.FixedPartCount(PartCount);
			m_check_error();
		}

		public void FixedNodeCount(int PartIndex, int NodeCount)
		{
			m_gtShape.FixedNodeCount(PartIndex, NodeCount);
			m_check_error();
		}

		public Shape Copy(int StartIndex, int StopIndex)
		{
			
			Shape l_ret;
			gtShape l_shp_ret;

			// The index range is passed unchecked; range errors come back through the inner error
			// state and m_check_error.
			l_shp_ret = m_gtShape.Copy(StartIndex, StopIndex);
			m_check_error();

			// A null copy from the inner shape gives null, not an empty Shape.
			if (l_shp_ret != null)
				l_ret = new Shape(l_shp_ret);
			else
				l_ret = null;

			return l_ret;
		
		}

		public Shape Copy()
		{
			
			Shape l_ret;
			gtShape l_shp_ret;

			l_shp_ret = m_gtShape.Copy();
			m_check_error();

			if (l_shp_ret != null)
				l_ret = new Shape(l_shp_ret);
			else
				l_ret = null;

			return l_ret;
		}

		public void ClearShape()
		{
			m_gtShape.ClearShape();
			m_check_error();
		}

		public void ClearPart()
		{
			m_gtShape.ClearPart();
			m_check_error();
		}

		public void InvertPart()
		{
			m_gtShape.InvertPart();
			m_check_error();
		}

		public void ConvertDatumGrid(GpsToolsNET.Position NewDatumGrid)
		{
			
			gtPosition l_new_datum_grid;
		
			// The new grid is converted to a gtPosition; null is passed on unchanged for the inner
			// shape to handle.
			if (NewDatumGrid != null)
				l_new_datum_grid = new gtPosition(NewDatumGrid);
			else
				l_new_datum_grid = null;
	
			m_gtShape.ConvertDatumGrid(l_new_datum_grid);
			m_check_error();

		}

		public double Distance(int StartNodeIndex, int StopNodeIndex)
		{

			double l_ret;

			l_ret = m_gtShape.Distance(StartNodeIndex, StopNodeIndex);
			m_check_error();
			return l_ret;
		}

		public double Area()
		{
			double l_ret;

			l_ret = m_gtShape.Area();
			m_check_error();

			return l_ret;

		}

		public double PartArea()
		{
			double l_ret;

			l_ret = m_gtShape.PartArea();
			m_check_error();

			return l_ret;

		}

		public void NewNode(int Index)
		{
			m_gtShape.NewNode(Index);
			m_check_error();

		}

		public void SetNode(GpsToolsNET.Position Position)
		{
			gtPosition l_new_pos;

			// Null is forwarded as null instead of being rejected here.
			if (Position != null)
				l_new_pos = new gtPosition(Position);
			else
				l_new_pos = null ;

			m_gtShape.SetNode(l_new_pos);
			m_check_error();

		}

		public void SetNode(double X, double Y, double Z, double M)
		{

			m_gtShape.SetNode(X, Y, Z, M);
			m_check_error();
		}

		public void DeleteNode()
		{
			m_gtShape.DeleteNode();
			m_check_error();
		}

		public void AddNode(double X, double Y, double Z, double M)
		{
			m_gtShape.AddNode(X, Y, Z, M );
			m_check_error();
		}

		public void NewPart(int Index)
		{
			m_gtShape.NewPart(Index);
			m_check_error();
		}

		public void DeletePart()
		{
			m_gtShape.DeletePart();
			m_check_error();
		}

		public double FindClosestNode(GpsToolsNET.Position Position)
		{
			double l_ret;
			gtPosition l_position;

			
			if (Position != null)
				l_position = new gtPosition(Position);
			else
				l_position = null;
			
			l_ret = m_gtShape.FindClosestNode(l_position);
			
			m_check_error();
			
			return l_ret;
		}

		public double FindClosestNode(double X, double Y)
		{
			double l_ret;
	
			l_ret = m_gtShape.FindClosestNode(X, Y);
			m_check_error();
			return l_ret;

		}

		public double FindClosestVector(GpsToolsNET.Position Position)
		{
			gtPosition l_position;
			double l_ret;
			
			if (Position != null)
				l_position = new gtPosition(Position);
			else
				l_position = null;
			
			l_ret = m_gtShape.FindClosestVector(l_position);
			m_check_error();
			
			return l_ret;
		}

		public double FindClosestVector(double X, double Y)
		{
		
			double l_ret;

			l_ret = m_gtShape.FindClosestVector(X, Y);
			m_check_error();
			return l_ret;

		}

		public bool IsInside(GpsToolsNET.Position Position)
		{
			gtPosition l_pos;
			bool l_ret;

			
			if (Position != null)
				l_pos = new gtPosition(Position);
			else
				l_pos = null;

			l_ret = m_gtShape.IsInside(l_pos);
			m_check_error();
			return l_ret;
			
		}

		public bool IsInside(double X, double Y)
		{
			bool l_ret;
			
			l_ret = m_gtShape.IsInside(X, Y);
			m_check_error();
			return l_ret;
		
		}

		public bool IsIntersecting(Shape Shape)
		{

			bool l_ret;
			gtShape l_shape;

			// Passes the other Shape's own inner object, not a copy, so the inner test sees its
			// current state.
			if (Shape != null)
				l_shape = Shape.m_gtShape;
			else 
				l_shape = null;

			l_ret = m_gtShape.IsIntersecting(l_shape);
			m_check_error();
			return l_ret;

		}

		/// <summary>
		/// Takes the inner lock with no error check; none of the members here take it themselves,
		/// so callers that share a Shape must pair this with UnlockObject around their calls.
		/// </summary>
		public void LockObject()
		{
			m_gtShape.EnterLock();
		}

		public void UnlockObject()
		{
			m_gtShape.ExitLock();
		}

		/// <summary>
		/// Hands out the inner object itself; ShapeFile.Write uses it to pass the shape to the
		/// inner file.
		/// </summary>
		internal gtShape GetGtShape()
		{
			return m_gtShape;
		}

		/// <summary>
		/// Error number 0 means the last inner call succeeded; any other number raises a plain
		/// System.Exception whose message is built from the inner description.
		/// </summary>
		private unsafe void m_check_error()
		{
			if (m_gtShape.GetErrNum() != 0)
			{
				throw new Exception(
					new String(m_gtShape.GetErrDesc()));
			}
		}


	}
}
