using System;
using System.Collections.Generic;

namespace GpsShapeNET
{
	/// <summary>
	/// A shape of parts, each a list of nodes with X, Y, Z and M. The part and node cursors pick
	/// the current node that the single-node members read and write. X/Y are in the datum/grid of
	/// the template: easting/northing when it has a grid, else longitude/latitude in degrees (the
	/// default position when no template is set); Z is the altitude. A pixel shape has plain X/Y
	/// and no position. Every member clears the error first; a failure sets it through gtError.
	/// </summary>
	internal class gtShape : gtObject
	{
		private class gtNode
		{
			public double X, Y, Z, M;

			public gtNode(double x, double y, double z, double m)
			{
				X = x;
				Y = y;
				Z = z;
				M = m;
			}

			public gtNode Copy()
			{
				return new gtNode(X, Y, Z, M);
			}
		}

		// 10005 is taken by gtPosition (the toolkit threw).
		private const short ERR_INDEX = 10001;
		private const short ERR_NULL = 10002;
		private const short ERR_PIXEL = 10003;
		private const short ERR_FIXED = 10004;

		private List<List<gtNode>> m_parts;
		private int m_part_index;
		private int m_node_index;
		private int m_shape_id;
		private int m_modified_count;
		private bool m_fixed_size;
		private bool m_pixel_shape;
		/// <summary>
		/// An own copy, or null when no template is set.
		/// </summary>
		private gtPosition m_template;

		public gtShape()
		{
			m_parts = new List<List<gtNode>>();
			m_part_index = 0;
			m_node_index = 0;
			m_shape_id = 0;
			m_modified_count = 0;
			m_fixed_size = false;
			m_pixel_shape = false;
			m_template = null;
		}

		/// ------------------------------------
		#region Flags, ids, cursors, counts

		public bool GetFixedSize()
		{
			m_clear_err();
			return m_fixed_size;
		}

		/// <summary>
		/// While set, nodes and parts are only presized by FixedPartCount/FixedNodeCount and
		/// filled by index; adding or deleting them is an error.
		/// </summary>
		public void SetFixedSize(bool v)
		{
			m_clear_err();
			m_fixed_size = v;
			m_modified_count++;
		}

		public bool GetPixelShape()
		{
			m_clear_err();
			return m_pixel_shape;
		}

		public void SetPixelShape(bool v)
		{
			m_clear_err();
			m_pixel_shape = v;
			m_modified_count++;
		}

		public int GetShapeID()
		{
			m_clear_err();
			return m_shape_id;
		}

		public void SetShapeID(int v)
		{
			m_clear_err();
			m_shape_id = v;
			m_modified_count++;
		}

		public int GetModifiedCount()
		{
			m_clear_err();
			return m_modified_count;
		}

		public int GetPartIndex()
		{
			m_clear_err();
			return m_part_index;
		}

		/// <summary>
		/// Moves the node cursor to the first node of the part.
		/// </summary>
		public void SetPartIndex(int v)
		{
			m_clear_err();
			if (v < 0 || v >= m_parts.Count)
			{
				m_error(ERR_INDEX, "Part index out of range.");
				return;
			}
			m_part_index = v;
			m_node_index = 0;
		}

		public int GetNodeIndex()
		{
			m_clear_err();
			return m_node_index;
		}

		/// <summary>
		/// 0 is also taken on an empty part, where NewPart and ClearPart leave the cursor.
		/// </summary>
		public void SetNodeIndex(int v)
		{
			List<gtNode> l_part;

			m_clear_err();
			l_part = m_part();
			if (l_part == null)
				return;
			if (v < 0 || (v >= l_part.Count && v != 0))
			{
				m_error(ERR_INDEX, "Node index out of range.");
				return;
			}
			m_node_index = v;
		}

		/// <summary>
		/// The index of the current node among all nodes of the shape, parts in order.
		/// </summary>
		public int GetNodeID()
		{
			int l_id;

			m_clear_err();
			l_id = m_node_index;
			for (int i = 0; i < m_part_index && i < m_parts.Count; i++)
				l_id += m_parts[i].Count;
			return l_id;
		}

		public int GetTotalNodeCount()
		{
			int l_count = 0;

			m_clear_err();
			foreach (List<gtNode> l_part in m_parts)
				l_count += l_part.Count;
			return l_count;
		}

		public int GetNodeCount()
		{
			m_clear_err();
			return m_part_index < m_parts.Count ? m_parts[m_part_index].Count : 0;
		}

		public int GetPartCount()
		{
			m_clear_err();
			return m_parts.Count;
		}

		#endregion
		/// ------------------------------------
		#region Current node

		public double GetX()
		{
			m_clear_err();
			gtNode l_node = m_node();
			return l_node != null ? l_node.X : 0.0;
		}

		public double GetY()
		{
			m_clear_err();
			gtNode l_node = m_node();
			return l_node != null ? l_node.Y : 0.0;
		}

		public double GetZ()
		{
			m_clear_err();
			gtNode l_node = m_node();
			return l_node != null ? l_node.Z : 0.0;
		}

		public double GetM()
		{
			m_clear_err();
			gtNode l_node = m_node();
			return l_node != null ? l_node.M : 0.0;
		}

		public void SetX(double v)
		{
			m_clear_err();
			gtNode l_node = m_node();
			if (l_node != null)
			{
				l_node.X = v;
				m_modified_count++;
			}
		}

		public void SetY(double v)
		{
			m_clear_err();
			gtNode l_node = m_node();
			if (l_node != null)
			{
				l_node.Y = v;
				m_modified_count++;
			}
		}

		public void SetZ(double v)
		{
			m_clear_err();
			gtNode l_node = m_node();
			if (l_node != null)
			{
				l_node.Z = v;
				m_modified_count++;
			}
		}

		public void SetM(double v)
		{
			m_clear_err();
			gtNode l_node = m_node();
			if (l_node != null)
			{
				l_node.M = v;
				m_modified_count++;
			}
		}

		public void SetNode(double x, double y, double z, double m)
		{
			m_clear_err();
			gtNode l_node = m_node();
			if (l_node != null)
			{
				l_node.X = x;
				l_node.Y = y;
				l_node.Z = z;
				l_node.M = m;
				m_modified_count++;
			}
		}

		/// <summary>
		/// Null when there is no current node or the position cannot be made.
		/// </summary>
		public gtPosition GetPosition()
		{
			m_clear_err();
			gtNode l_node = m_node();
			if (l_node == null)
				return null;
			return m_to_position(m_template, l_node);
		}

		/// <summary>
		/// X/Y/Z of the current node from a copy of pos in the template's datum/grid; M stays.
		/// </summary>
		public void SetPosition(gtPosition pos)
		{
			m_clear_err();
			gtNode l_node = m_node();
			if (l_node != null && m_from_position(pos, m_template, l_node))
				m_modified_count++;
		}

		public void SetNode(gtPosition pos)
		{
			SetPosition(pos);
		}

		#endregion
		/// ------------------------------------
		#region Datum/grid

		/// <summary>
		/// Returns a copy, or null when no template is set.
		/// </summary>
		public gtPosition GetDatumGridTemplate()
		{
			gtPosition l_ret = null;

			m_clear_err();
			if (m_template != null)
			{
				l_ret = m_template.Copy();
				if (l_ret == null)
					m_copy_err(m_template);
			}
			return l_ret;
		}

		/// <summary>
		/// Keeps a copy of pos, so later changes to the caller's position are not seen. Null
		/// removes the template; the nodes are not converted (see ConvertDatumGrid).
		/// </summary>
		public void SetDatumGridTemplate(gtPosition pos)
		{
			gtPosition l_copy = null;

			m_clear_err();
			if (pos != null)
			{
				l_copy = pos.Copy();
				if (l_copy == null)
				{
					m_copy_err(pos);
					return;
				}
			}
			m_set_template(l_copy);
		}

		/// <summary>
		/// Re-expresses every node in the datum/grid of newTemplate, which then becomes the
		/// template. Nothing changes when a node fails.
		/// </summary>
		public void ConvertDatumGrid(gtPosition newTemplate)
		{
			List<List<gtNode>> l_parts = new List<List<gtNode>>();
			gtPosition l_copy;

			m_clear_err();
			if (newTemplate == null)
			{
				m_error(ERR_NULL, "The new datum/grid is null.");
				return;
			}
			if (m_check_pixel())
				return;
			foreach (List<gtNode> l_part in m_parts)
			{
				List<gtNode> l_new_part = new List<gtNode>();
				foreach (gtNode l_node in l_part)
				{
					gtNode l_new_node = l_node.Copy();
					gtPosition l_pos = m_to_position(m_template, l_node);
					if (l_pos == null || !m_from_position(l_pos, newTemplate, l_new_node))
						return;
					l_new_part.Add(l_new_node);
				}
				l_parts.Add(l_new_part);
			}
			l_copy = newTemplate.Copy();
			if (l_copy == null)
			{
				m_copy_err(newTemplate);
				return;
			}
			m_parts = l_parts;
			m_set_template(l_copy);
		}

		#endregion
		/// ------------------------------------
		#region Bounding box, copy

		public void GetBoundingBox(ref double Xmin, ref double Xmax, ref double Ymin, ref double Ymax, ref double Zmin, ref double Zmax, ref double Mmin, ref double Mmax)
		{
			bool l_first = true;

			m_clear_err();
			Xmin = Xmax = Ymin = Ymax = Zmin = Zmax = Mmin = Mmax = 0.0;
			foreach (List<gtNode> l_part in m_parts)
				foreach (gtNode l_node in l_part)
				{
					if (l_first)
					{
						Xmin = Xmax = l_node.X;
						Ymin = Ymax = l_node.Y;
						Zmin = Zmax = l_node.Z;
						Mmin = Mmax = l_node.M;
						l_first = false;
						continue;
					}
					Xmin = Math.Min(Xmin, l_node.X);
					Xmax = Math.Max(Xmax, l_node.X);
					Ymin = Math.Min(Ymin, l_node.Y);
					Ymax = Math.Max(Ymax, l_node.Y);
					Zmin = Math.Min(Zmin, l_node.Z);
					Zmax = Math.Max(Zmax, l_node.Z);
					Mmin = Math.Min(Mmin, l_node.M);
					Mmax = Math.Max(Mmax, l_node.M);
				}
		}

		/// <summary>
		/// A deep copy: nodes, parts, cursors, id, flags and a copy of the template.
		/// </summary>
		public gtShape Copy()
		{
			gtShape l_shape;

			m_clear_err();
			l_shape = m_new_like();
			if (l_shape == null)
				return null;
			foreach (List<gtNode> l_part in m_parts)
				l_shape.m_parts.Add(l_part.ConvertAll(n => n.Copy()));
			l_shape.m_part_index = m_part_index;
			l_shape.m_node_index = m_node_index;
			return l_shape;
		}

		/// <summary>
		/// A new shape of one part: the nodes startIndex..stopIndex (both included) of the current
		/// part. Null on a bad range.
		/// </summary>
		public gtShape Copy(int startIndex, int stopIndex)
		{
			List<gtNode> l_part;
			gtShape l_shape;

			m_clear_err();
			l_part = m_part();
			if (l_part == null)
				return null;
			if (startIndex < 0 || stopIndex >= l_part.Count || startIndex > stopIndex)
			{
				m_error(ERR_INDEX, "Node range out of range.");
				return null;
			}
			l_shape = m_new_like();
			if (l_shape != null)
				l_shape.m_parts.Add(l_part.GetRange(startIndex, stopIndex - startIndex + 1).ConvertAll(n => n.Copy()));
			return l_shape;
		}

		#endregion
		/// ------------------------------------
		#region Editing

		public void FixedPartCount(int partCount)
		{
			m_clear_err();
			if (partCount < 0)
			{
				m_error(ERR_INDEX, "Part count out of range.");
				return;
			}
			while (m_parts.Count < partCount)
				m_parts.Add(new List<gtNode>());
			m_parts.RemoveRange(partCount, m_parts.Count - partCount);
			m_part_index = 0;
			m_node_index = 0;
			m_modified_count++;
		}

		/// <summary>
		/// Sizes the part to nodeCount nodes; new nodes are zero.
		/// </summary>
		public void FixedNodeCount(int partIndex, int nodeCount)
		{
			List<gtNode> l_part;

			m_clear_err();
			if (partIndex < 0 || partIndex >= m_parts.Count || nodeCount < 0)
			{
				m_error(ERR_INDEX, "Part index or node count out of range.");
				return;
			}
			l_part = m_parts[partIndex];
			while (l_part.Count < nodeCount)
				l_part.Add(new gtNode(0.0, 0.0, 0.0, 0.0));
			l_part.RemoveRange(nodeCount, l_part.Count - nodeCount);
			m_node_index = 0;
			m_modified_count++;
		}

		public void ClearShape()
		{
			m_clear_err();
			m_parts.Clear();
			m_part_index = 0;
			m_node_index = 0;
			m_modified_count++;
		}

		public void ClearPart()
		{
			List<gtNode> l_part;

			m_clear_err();
			l_part = m_part();
			if (l_part == null)
				return;
			l_part.Clear();
			m_node_index = 0;
			m_modified_count++;
		}

		/// <summary>
		/// Reverses the node order of the current part, which flips a ring's orientation; the
		/// cursor stays on the same node.
		/// </summary>
		public void InvertPart()
		{
			List<gtNode> l_part;

			m_clear_err();
			l_part = m_part();
			if (l_part == null)
				return;
			l_part.Reverse();
			if (l_part.Count > 0)
				m_node_index = l_part.Count - 1 - m_node_index;
			m_modified_count++;
		}

		/// <summary>
		/// Inserts a zero node at index in the current part (part 0 is made when there is none)
		/// and makes it current.
		/// </summary>
		public void NewNode(int index)
		{
			List<gtNode> l_part;

			m_clear_err();
			l_part = m_edit_part();
			if (l_part == null)
				return;
			if (index < 0 || index > l_part.Count)
			{
				m_error(ERR_INDEX, "Node index out of range.");
				return;
			}
			l_part.Insert(index, new gtNode(0.0, 0.0, 0.0, 0.0));
			m_node_index = index;
			m_modified_count++;
		}

		/// <summary>
		/// Appends a node to the current part (part 0 is made when there is none) and makes it
		/// current.
		/// </summary>
		public void AddNode(double x, double y, double z, double m)
		{
			List<gtNode> l_part;

			m_clear_err();
			l_part = m_edit_part();
			if (l_part == null)
				return;
			l_part.Add(new gtNode(x, y, z, m));
			m_node_index = l_part.Count - 1;
			m_modified_count++;
		}

		/// <summary>
		/// The next node becomes current, or the new last one when the last node was deleted.
		/// </summary>
		public void DeleteNode()
		{
			List<gtNode> l_part;

			m_clear_err();
			if (m_check_fixed() || m_node() == null)
				return;
			l_part = m_parts[m_part_index];
			l_part.RemoveAt(m_node_index);
			m_node_index = Math.Max(0, Math.Min(m_node_index, l_part.Count - 1));
			m_modified_count++;
		}

		/// <summary>
		/// Inserts an empty part at index and makes it current.
		/// </summary>
		public void NewPart(int index)
		{
			m_clear_err();
			if (m_check_fixed())
				return;
			if (index < 0 || index > m_parts.Count)
			{
				m_error(ERR_INDEX, "Part index out of range.");
				return;
			}
			m_parts.Insert(index, new List<gtNode>());
			m_part_index = index;
			m_node_index = 0;
			m_modified_count++;
		}

		public void DeletePart()
		{
			m_clear_err();
			if (m_check_fixed() || m_part() == null)
				return;
			m_parts.RemoveAt(m_part_index);
			m_part_index = Math.Max(0, Math.Min(m_part_index, m_parts.Count - 1));
			m_node_index = 0;
			m_modified_count++;
		}

		#endregion
		/// ------------------------------------
		#region Geometry

		/// <summary>
		/// The path length along the current part between two of its nodes: great-circle metres
		/// when the template is longitude/latitude, else Pythagoras in X/Y units.
		/// </summary>
		public double Distance(int startNodeIndex, int stopNodeIndex)
		{
			List<gtNode> l_part;
			double l_dist = 0.0;
			bool l_great_circle;

			m_clear_err();
			l_part = m_part();
			if (l_part == null)
				return 0.0;
			if (startNodeIndex < 0 || stopNodeIndex < 0 || startNodeIndex >= l_part.Count || stopNodeIndex >= l_part.Count)
			{
				m_error(ERR_INDEX, "Node index out of range.");
				return 0.0;
			}
			l_great_circle = !m_pixel_shape && m_template != null && m_template.GetGrid() == (int)Grid.NO_GRID;
			for (int i = Math.Min(startNodeIndex, stopNodeIndex); i < Math.Max(startNodeIndex, stopNodeIndex); i++)
			{
				if (!l_great_circle)
				{
					l_dist += m_hypot(l_part[i + 1].X - l_part[i].X, l_part[i + 1].Y - l_part[i].Y);
					continue;
				}
				gtPosition l_from = m_to_position(m_template, l_part[i]);
				gtPosition l_to = m_to_position(m_template, l_part[i + 1]);
				if (l_from == null || l_to == null)
					return 0.0;
				l_dist += l_from.Distance(l_to, (int)DistanceMethod.GREAT_CIRCLE_DISTANCE);
				if (m_copy_err(l_from) != 0)
					return 0.0;
			}
			return l_dist;
		}

		/// <summary>
		/// The sum of all ring areas with their sign (see PartArea), so holes wound the other way
		/// subtract. In X/Y units squared.
		/// </summary>
		public double Area()
		{
			double l_area = 0.0;

			m_clear_err();
			foreach (List<gtNode> l_part in m_parts)
				l_area += m_ring_area(l_part);
			return l_area;
		}

		/// <summary>
		/// The area of the current ring: positive when clockwise (an outer ring), negative when
		/// counter-clockwise (a hole).
		/// </summary>
		public double PartArea()
		{
			List<gtNode> l_part;

			m_clear_err();
			l_part = m_part();
			return l_part != null ? m_ring_area(l_part) : 0.0;
		}

		/// <summary>
		/// True when every ring is closed with at least 4 nodes, outer rings run clockwise and
		/// holes (rings inside an odd number of other rings) counter-clockwise, and no two edges
		/// cross.
		/// </summary>
		public bool IsCleanPolygon()
		{
			List<gtNode[]> l_edges;

			m_clear_err();
			if (m_parts.Count == 0)
				return false;
			foreach (List<gtNode> l_part in m_parts)
			{
				int l_depth = 0;

				if (l_part.Count < 4 || l_part[0].X != l_part[l_part.Count - 1].X || l_part[0].Y != l_part[l_part.Count - 1].Y)
					return false;
				foreach (List<gtNode> l_other in m_parts)
					if (l_other != l_part && m_ring_contains(l_other, l_part[0].X, l_part[0].Y))
						l_depth++;
				if ((m_ring_area(l_part) > 0.0) != (l_depth % 2 == 0))
					return false;
			}
			l_edges = m_edges();
			for (int i = 0; i < l_edges.Count; i++)
				for (int j = i + 1; j < l_edges.Count; j++)
					if (m_crossing(l_edges[i], l_edges[j]))
						return false;
			return true;
		}

		public double FindClosestNode(gtPosition pos)
		{
			gtNode l_node = new gtNode(0.0, 0.0, 0.0, 0.0);

			m_clear_err();
			if (!m_from_position(pos, m_template, l_node))
				return 0.0;
			return FindClosestNode(l_node.X, l_node.Y);
		}

		/// <summary>
		/// Moves the cursor to the node nearest to x/y and returns its distance in X/Y units.
		/// </summary>
		public double FindClosestNode(double x, double y)
		{
			double l_best = -1.0;

			m_clear_err();
			for (int p = 0; p < m_parts.Count; p++)
				for (int n = 0; n < m_parts[p].Count; n++)
				{
					double l_dist = m_hypot(m_parts[p][n].X - x, m_parts[p][n].Y - y);
					if (l_best < 0.0 || l_dist < l_best)
					{
						l_best = l_dist;
						m_part_index = p;
						m_node_index = n;
					}
				}
			if (l_best < 0.0)
			{
				m_error(ERR_INDEX, "The shape has no nodes.");
				return 0.0;
			}
			return l_best;
		}

		public double FindClosestVector(gtPosition pos)
		{
			gtNode l_node = new gtNode(0.0, 0.0, 0.0, 0.0);

			m_clear_err();
			if (!m_from_position(pos, m_template, l_node))
				return 0.0;
			return FindClosestVector(l_node.X, l_node.Y);
		}

		/// <summary>
		/// Moves the cursor to the first node of the segment (node i to node i+1 of a part)
		/// nearest to x/y and returns the distance to that segment in X/Y units.
		/// </summary>
		public double FindClosestVector(double x, double y)
		{
			double l_best = -1.0;

			m_clear_err();
			for (int p = 0; p < m_parts.Count; p++)
				for (int n = 0; n + 1 < m_parts[p].Count; n++)
				{
					gtNode a = m_parts[p][n], b = m_parts[p][n + 1];
					double l_dx = b.X - a.X, l_dy = b.Y - a.Y, l_len = l_dx * l_dx + l_dy * l_dy, t = 0.0;
					if (l_len > 0.0)
						t = Math.Max(0.0, Math.Min(1.0, ((x - a.X) * l_dx + (y - a.Y) * l_dy) / l_len));
					double l_dist = m_hypot(x - a.X - t * l_dx, y - a.Y - t * l_dy);
					if (l_best < 0.0 || l_dist < l_best)
					{
						l_best = l_dist;
						m_part_index = p;
						m_node_index = n;
					}
				}
			if (l_best < 0.0)
			{
				m_error(ERR_INDEX, "The shape has no segments.");
				return 0.0;
			}
			return l_best;
		}

		public bool IsInside(gtPosition pos)
		{
			gtNode l_node = new gtNode(0.0, 0.0, 0.0, 0.0);

			m_clear_err();
			if (!m_from_position(pos, m_template, l_node))
				return false;
			return IsInside(l_node.X, l_node.Y);
		}

		/// <summary>
		/// Even-odd over all rings, so a point in a hole is outside.
		/// </summary>
		public bool IsInside(double x, double y)
		{
			bool l_inside = false;

			m_clear_err();
			foreach (List<gtNode> l_part in m_parts)
				if (m_ring_contains(l_part, x, y))
					l_inside = !l_inside;
			return l_inside;
		}

		/// <summary>
		/// True when an edge of this shape crosses an edge of other. X/Y are compared as they
		/// are; the templates are not consulted.
		/// </summary>
		public bool IsIntersecting(gtShape other)
		{
			List<gtNode[]> l_other_edges;

			m_clear_err();
			if (other == null)
			{
				m_error(ERR_NULL, "The other shape is null.");
				return false;
			}
			l_other_edges = other.m_edges();
			foreach (gtNode[] l_edge in m_edges())
				foreach (gtNode[] l_other in l_other_edges)
					if (m_crossing(l_edge, l_other))
						return true;
			return false;
		}

		#endregion
		/// ------------------------------------
		#region PrivateFuncs

		private unsafe void m_error(short num, string desc)
		{
			gtString l_desc = new gtString(desc);
			m_set_err(num, l_desc.CharString());
			if (l_desc.ReleaseObject() == 0)
				l_desc.Destroy();
		}

		/// <summary>
		/// The current part, or null with an error.
		/// </summary>
		private List<gtNode> m_part()
		{
			if (m_part_index < m_parts.Count)
				return m_parts[m_part_index];
			m_error(ERR_INDEX, "There is no current part.");
			return null;
		}

		/// <summary>
		/// The current node, or null with an error.
		/// </summary>
		private gtNode m_node()
		{
			List<gtNode> l_part = m_part();
			if (l_part == null)
				return null;
			if (m_node_index < l_part.Count)
				return l_part[m_node_index];
			m_error(ERR_INDEX, "There is no current node.");
			return null;
		}

		/// <summary>
		/// The current part for adding nodes (part 0 is made when there is none), or null with an
		/// error in fixed-size mode.
		/// </summary>
		private List<gtNode> m_edit_part()
		{
			if (m_check_fixed())
				return null;
			if (m_parts.Count == 0)
			{
				m_parts.Add(new List<gtNode>());
				m_part_index = 0;
			}
			return m_parts[m_part_index];
		}

		private bool m_check_fixed()
		{
			if (m_fixed_size)
				m_error(ERR_FIXED, "The shape has a fixed size.");
			return m_fixed_size;
		}

		private bool m_check_pixel()
		{
			if (m_pixel_shape)
				m_error(ERR_PIXEL, "A pixel shape has no position.");
			return m_pixel_shape;
		}

		/// <summary>
		/// A new empty shape with the id, flags and a copy of the template of this one.
		/// </summary>
		private gtShape m_new_like()
		{
			gtShape l_shape = new gtShape();

			l_shape.m_shape_id = m_shape_id;
			l_shape.m_fixed_size = m_fixed_size;
			l_shape.m_pixel_shape = m_pixel_shape;
			if (m_template != null)
			{
				l_shape.m_template = m_template.Copy();
				if (l_shape.m_template == null)
				{
					m_copy_err(m_template);
					return null;
				}
			}
			return l_shape;
		}

		private void m_set_template(gtPosition pos)
		{
			if (m_template != null)
				if (m_template.ReleaseObject() == 0)
					m_template.Destroy();
			m_template = pos;
			m_modified_count++;
		}

		/// <summary>
		/// A new position for the node in the datum/grid of template (a default position when
		/// template is null); null with an error when it fails.
		/// </summary>
		private gtPosition m_to_position(gtPosition template, gtNode node)
		{
			gtPosition l_pos;

			if (m_check_pixel())
				return null;
			l_pos = template != null ? template.Copy() : new gtPosition(false);
			if (l_pos == null)
			{
				m_copy_err(template);
				return null;
			}
			if (l_pos.GetGrid() != (int)Grid.NO_GRID)
			{
				l_pos.SetEasting(node.X);
				l_pos.SetNorthing(node.Y);
			}
			else
			{
				l_pos.SetLongitudeDecDeg(node.X);
				l_pos.SetLatitudeDecDeg(node.Y);
			}
			l_pos.SetAltitude(node.Z, 0);
			return m_copy_err(l_pos) == 0 ? l_pos : null;
		}

		/// <summary>
		/// Sets X/Y/Z of node from a copy of pos made the same datum and grid as template (pos
		/// itself is the caller's and stays as it is). False with an error when it fails.
		/// </summary>
		private bool m_from_position(gtPosition pos, gtPosition template, gtNode node)
		{
			gtPosition l_pos;

			if (pos == null)
			{
				m_error(ERR_NULL, "The position is null.");
				return false;
			}
			if (m_check_pixel())
				return false;
			l_pos = pos.Copy();
			if (l_pos == null)
			{
				m_copy_err(pos);
				return false;
			}
			if (template == null)
				template = new gtPosition(false);
			l_pos.MakeSameDatum(template);
			// MakeSameGrid leaves the grid of pos when the template has none, so the template
			// decides what X/Y are.
			l_pos.MakeSameGrid(template);
			if (template.GetGrid() != (int)Grid.NO_GRID)
			{
				node.X = l_pos.GetEasting();
				node.Y = l_pos.GetNorthing();
			}
			else
			{
				node.X = l_pos.GetLongitudeDecDeg();
				node.Y = l_pos.GetLatitudeDecDeg();
			}
			node.Z = l_pos.GetAltitude(0);
			return m_copy_err(l_pos) == 0;
		}

		private static double m_hypot(double dx, double dy)
		{
			return Math.Sqrt(dx * dx + dy * dy);
		}

		/// <summary>
		/// Shoelace over the ring, closed from the last node back to the first; clockwise is
		/// positive.
		/// </summary>
		private static double m_ring_area(List<gtNode> ring)
		{
			double l_area = 0.0;

			for (int i = 0; i < ring.Count; i++)
			{
				gtNode a = ring[i], b = ring[(i + 1) % ring.Count];
				l_area += (b.X - a.X) * (b.Y + a.Y);
			}
			return l_area / 2.0;
		}

		/// <summary>
		/// Ray casting against one ring, closed from the last node back to the first.
		/// </summary>
		private static bool m_ring_contains(List<gtNode> ring, double x, double y)
		{
			bool l_inside = false;

			for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
			{
				gtNode a = ring[i], b = ring[j];
				if ((a.Y > y) != (b.Y > y) && x < (b.X - a.X) * (y - a.Y) / (b.Y - a.Y) + a.X)
					l_inside = !l_inside;
			}
			return l_inside;
		}

		/// <summary>
		/// Every segment node i to node i+1 of every part.
		/// </summary>
		private List<gtNode[]> m_edges()
		{
			List<gtNode[]> l_edges = new List<gtNode[]>();

			foreach (List<gtNode> l_part in m_parts)
				for (int i = 0; i + 1 < l_part.Count; i++)
					l_edges.Add(new gtNode[] { l_part[i], l_part[i + 1] });
			return l_edges;
		}

		private static double m_side(gtNode a, gtNode b, gtNode c)
		{
			return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
		}

		/// <summary>
		/// True when the two segments cross at a point inside both; touching ends do not count.
		/// </summary>
		private static bool m_crossing(gtNode[] e, gtNode[] f)
		{
			double l_e0 = m_side(f[0], f[1], e[0]), l_e1 = m_side(f[0], f[1], e[1]);
			double l_f0 = m_side(e[0], e[1], f[0]), l_f1 = m_side(e[0], e[1], f[1]);

			return l_e0 * l_e1 < 0.0 && l_f0 * l_f1 < 0.0;
		}

		#endregion
		/// ------------------------------------
	}
}
