using System;
using GpsShapeNET;
using GpsToolsNET;
using Xunit;

public class ShapeTests
{
	// A 10 x 10 outer ring (clockwise) with a 2 x 2 hole (counter-clockwise), both closed.
	static Shape Polygon()
	{
		Shape s = new Shape();
		foreach (var p in new[] { (0, 0), (0, 10), (10, 10), (10, 0), (0, 0) })
			s.AddNode(p.Item1, p.Item2, 1, 5);
		s.NewPart(1);
		foreach (var p in new[] { (2, 2), (4, 2), (4, 4), (2, 4), (2, 2) })
			s.AddNode(p.Item1, p.Item2, 3, 7);
		return s;
	}

	static Shape Square(double x, double y, double size)
	{
		Shape s = new Shape();
		s.AddNode(x, y, 0, 0);
		s.AddNode(x, y + size, 0, 0);
		s.AddNode(x + size, y + size, 0, 0);
		s.AddNode(x + size, y, 0, 0);
		s.AddNode(x, y, 0, 0);
		return s;
	}

	[Fact]
	public void Polygon_with_hole_is_measured_and_tests_points()
	{
		Shape s = Polygon();
		Assert.Equal((2, 10), (s.PartCount, s.TotalNodeCount));
		// 100 for the ring minus 4 for the hole. The cursor is still on the hole, whose
		// counter-clockwise order gives a negative area.
		Assert.Equal(96.0, s.Area(), 9);
		Assert.Equal(-4.0, s.PartArea(), 9);
		s.PartIndex = 0;
		Assert.Equal(100.0, s.PartArea(), 9);
		Assert.True(s.IsCleanPolygon);
		// (3, 3) lies in the hole, so it is outside.
		Assert.Equal((true, false, false), (s.IsInside(5, 5), s.IsInside(3, 3), s.IsInside(11, 5)));

		s.GetBoundingBox(out double x0, out double x1, out double y0, out double y1, out double z0, out double z1, out double m0, out double m1);
		Assert.Equal((0.0, 10.0, 0.0, 10.0, 1.0, 3.0, 5.0, 7.0), (x0, x1, y0, y1, z0, z1, m0, m1));

		// Four 10-unit edges from node 0 to node 4. Node order does not matter: nodes 3 to 1 make
		// two edges.
		Assert.Equal(40.0, s.Distance(0, 4), 9);
		Assert.Equal(20.0, s.Distance(3, 1), 9);
	}

	[Fact]
	public void Closest_node_and_vector_move_the_cursor()
	{
		Shape s = Polygon();
		Assert.Equal(Math.Sqrt(2), s.FindClosestNode(11, 11), 9);
		// NodeID counts across all parts; (10, 10) is node 2 of part 0.
		Assert.Equal((0, 2, 2, 10.0, 10.0), (s.PartIndex, s.NodeIndex, s.NodeID, s.X, s.Y));

		Assert.Equal(0.5, s.FindClosestVector(3, 2.5), 9);
		// The hole's first edge (2, 2)-(4, 2) is 0.5 away. Its first node has ID 5 because part 0
		// holds five nodes.
		Assert.Equal((1, 0, 5), (s.PartIndex, s.NodeIndex, s.NodeID));
	}

	[Fact]
	public void Intersecting_is_told_by_crossing_edges()
	{
		Shape s = Polygon();
		Assert.True(s.IsIntersecting(Square(8, 8, 4)));
		Assert.False(s.IsIntersecting(Square(20, 20, 4)));
		// This square lies wholly in the hole and no edges cross, so it does not intersect.
		Assert.False(s.IsIntersecting(Square(2.5, 2.5, 1)));
		// A hole that crosses the outer ring makes the polygon unclean.
		s.NewPart(2);
		foreach (var p in new[] { (8, 8), (12, 8), (12, 12), (8, 12), (8, 8) })
			s.AddNode(p.Item1, p.Item2, 0, 0);
		Assert.False(s.IsCleanPolygon);
	}

	[Fact]
	public void Copy_range_and_invert_part()
	{
		Shape s = Polygon();
		s.PartIndex = 0;
		// The range is inclusive: nodes 1 to 3, starting at (0, 10).
		Shape c = s.Copy(1, 3);
		c.NodeIndex = 0;
		Assert.Equal((1, 3, 0.0, 10.0), (c.PartCount, c.NodeCount, c.X, c.Y));
		Assert.Equal(20.0, c.Distance(0, 2), 9);

		Shape all = s.Copy();
		int changes = s.ModifiedCount;
		s.InvertPart();
		s.NodeIndex = 1;
		// Reversed, the ring runs (0,0), (10,0), (10,10)…, now counter-clockwise with area -100.
		// The earlier copy keeps its own nodes.
		Assert.Equal((10.0, 0.0, -100.0), (s.X, s.Y, s.PartArea()));
		Assert.False(s.IsCleanPolygon);
		Assert.True(s.ModifiedCount > changes);
		Assert.Equal((96.0, true), (all.Area(), all.IsCleanPolygon));
	}

	[Fact]
	public void Nodes_and_parts_are_edited_and_presized()
	{
		Shape s = Polygon();
		s.PartIndex = 1;
		s.DeletePart();
		s.NewNode(0);
		s.SetNode(-1, -1, 0, 0);
		// NewNode(0) inserts before the first node, giving 5 + 1 nodes.
		Assert.Equal((1, 6, 0, -1.0), (s.PartCount, s.TotalNodeCount, s.NodeIndex, s.X));
		s.DeleteNode();
		Assert.Equal((5, 0.0), (s.NodeCount, s.Y));
		s.ClearPart();
		// ClearPart empties the part but keeps it.
		Assert.Equal((1, 0), (s.PartCount, s.NodeCount));

		s.FixedSize = true;
		s.FixedPartCount(2);
		s.FixedNodeCount(1, 3);
		s.PartIndex = 1;
		s.NodeIndex = 2;
		s.X = 4;
		// Part 0 has no nodes, so node 2 of part 1 has ID 2.
		Assert.Equal((2, 3, 4.0, 2), (s.PartCount, s.TotalNodeCount, s.X, s.NodeID));
		Assert.Throws<Exception>(() => s.AddNode(1, 1, 0, 0));
		s.ClearShape();
		Assert.Equal(0, s.PartCount);
	}

	[Fact]
	public void Errors_are_thrown_by_the_call_that_failed()
	{
		Shape s = Polygon();
		// The cursor is on the hole, whose nodes are 0 to 4.
		Assert.Throws<Exception>(() => s.NodeIndex = 5);
		Assert.Throws<Exception>(() => s.Copy(3, 1));
		Assert.Throws<Exception>(() => s.Distance(0, 9));
		Assert.Throws<Exception>(() => s.IsIntersecting(null));
		Assert.Throws<Exception>(() => new Shape().X);
		s.PixelShape = true;
		Assert.Throws<Exception>(() => s.Position);
		// The failure is cleared by the next call.
		Assert.Equal(4, s.NodeIndex);
	}

	[Fact]
	public void Grid_template_is_kept_as_a_copy_and_gives_node_positions()
	{
		Position p = new Position();
		p.Latitude = 51.5;
		p.Longitude = -0.1;
		p.Grid = Grid.UTM_NORTH;
		double e = p.Easting, n = p.Northing;

		Shape s = new Shape();
		s.DatumGridTemplate = p;
		p.Grid = Grid.NO_GRID;
		// Zone for longitude -0.1: floor((-0.1 + 180) / 6) + 1 = 30. Latitude 51.5 falls in band U
		// (48 to 56).
		Assert.Equal((Grid.UTM_NORTH, "30U"), (s.DatumGridTemplate.Grid, s.DatumGridTemplate.Zone));

		s.AddNode(e, n, 0, 0);
		Position q = s.Position;
		Assert.Equal(51.5, q.Latitude, 1e-6);
		Assert.Equal(-0.1, q.Longitude, 1e-6);

		// A plain latitude/longitude is stored as easting/northing of the template's grid.
		s.Position = p;
		Assert.Equal(e, s.X, 1e-3);
		Assert.Equal(n, s.Y, 1e-3);
		// Setting Position does not change the position passed in.
		Assert.Equal(-0.1, p.Longitude, 1e-9);

		// Converted to latitude/longitude, X/Y become degrees.
		s.ConvertDatumGrid(p);
		Assert.Equal((Grid.NO_GRID, -0.1, 51.5), (s.DatumGridTemplate.Grid, Math.Round(s.X, 6), Math.Round(s.Y, 6)));
		// One degree of latitude along the part is measured on the globe, not in degrees.
		s.AddNode(-0.1, 52.5, 0, 0);
		// One degree of latitude is about 111 km.
		Assert.InRange(s.Distance(0, 1), 110000.0, 112500.0);
	}
}
