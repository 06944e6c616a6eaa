using System;
using System.Collections.Generic;
using System.IO;
using GpsShapeNET;
using FileMode = GpsShapeNET.FileMode;
using Xunit;

public class ShapeFileTests : IDisposable
{
	/// <summary>
	/// Each test instance gets its own folder, so tests never share files; Dispose deletes it with
	/// its contents.
	/// </summary>
	readonly string m_dir = Path.Combine(Path.GetTempPath(), "shp" + Guid.NewGuid().ToString("N"));

	public ShapeFileTests() { Directory.CreateDirectory(m_dir); }

	public void Dispose() { Directory.Delete(m_dir, true); }

	/// <summary>
	/// Each part is a flat list of x, y, z, m groups, so its length must be a multiple of 4. Parts
	/// after the first are opened with NewPart.
	/// </summary>
	static Shape Make(params double[][] parts)
	{
		Shape s = new Shape();
		for (int p = 0; p < parts.Length; p++)
		{
			if (p > 0) s.NewPart(p);
			for (int i = 0; i < parts[p].Length; i += 4)
				s.AddNode(parts[p][i], parts[p][i + 1], parts[p][i + 2], parts[p][i + 3]);
		}
		return s;
	}

	// A clockwise 10 x 10 ring with a counter-clockwise hole, and a line of 200 nodes with Z and M
	// (its record is longer than half the read buffer, after a short one).
	static Shape[] Sample()
	{
		double[] line = new double[800];
		for (int i = 0; i < 200; i++)
			Array.Copy(new double[] { 20 + i, -5 + i % 7, 100 + i, i * 0.5 }, 0, line, 4 * i, 4);
		return new[] {
			Make(new double[] { 0, 0, 1, 5, 0, 10, 2, 6, 10, 10, 3, 7, 10, 0, 4, 8, 0, 0, 1, 5 },
				new double[] { 2, 2, 9, 1, 4, 2, 9, 1, 4, 4, 9, 1, 2, 4, 9, 1, 2, 2, 9, 1 }),
			Make(line) };
	}

	// Parts of (x, y, z, m) as a file of this type keeps them: a multipoint keeps one part.
	static List<List<double[]>> Kept(Shape s, ShapeFileType type)
	{
		int t = (int)type;
		// Shapefile type codes: 11 to 18 carry Z and M, 21 to 28 carry M only, and 31 carries Z
		// and M. A code ending in 8 is a multipoint. Values the type drops are read as 0.
		bool z = (t > 10 && t < 20) || t == 31, m = t > 10;
		var parts = new List<List<double[]>>();
		for (int p = 0; p < s.PartCount; p++)
		{
			s.PartIndex = p;
			if (p == 0 || t % 10 != 8) parts.Add(new List<double[]>());
			for (int n = 0; n < s.NodeCount; n++)
			{
				s.NodeIndex = n;
				parts[parts.Count - 1].Add(new[] { s.X, s.Y, z ? s.Z : 0, m ? s.M : 0 });
			}
		}
		return parts;
	}

	static double[] Box(ShapeFile f)
	{
		double[] b = new double[8];
		f.GetBoundingBox(out b[0], out b[1], out b[2], out b[3], out b[4], out b[5], out b[6], out b[7]);
		return b;
	}

	static void Write(string name, ShapeFileType type, FileMode mode, params Shape[] shapes)
	{
		ShapeFile f = new ShapeFile();
		f.ShapeFileType = type;
		f.Open(name, mode);
		foreach (Shape s in shapes) f.Write(s);
		f.Close();
	}

	[Theory]
	[InlineData(ShapeFileType.SHAPE_TYPE_POLYGON)]
	[InlineData(ShapeFileType.SHAPE_TYPE_POLYLINE_Z)]
	[InlineData(ShapeFileType.SHAPE_TYPE_POLYGON_M)]
	[InlineData(ShapeFileType.SHAPE_TYPE_MULTI_MATCH)]
	[InlineData(ShapeFileType.SHAPE_TYPE_MULTIPOINT_Z)]
	[InlineData(ShapeFileType.SHAPE_TYPE_POINT)]
	[InlineData(ShapeFileType.SHAPE_TYPE_POINT_Z)]
	[InlineData(ShapeFileType.SHAPE_TYPE_POINT_M)]
	public void Shapes_written_and_closed_read_back_with_type_and_bounds(ShapeFileType type)
	{
		string name = Path.Combine(m_dir, "a.shp");
		int t = (int)type;
		// Point types (1, 11, 21) get one node per shape. 31 also ends in 1 but takes the sample.
		Shape[] shapes = t % 10 == 1 && t != 31
			? new[] { Make(new double[] { 1, 2, 3, 4 }), Make(new double[] { -1, 5, 0, 9 }) } : Sample();
		Write(name, type, FileMode.FILE_WRITE, shapes);

		// The headers on disk: big-endian file code and length, little-endian version and type.
		byte[] shp = File.ReadAllBytes(name), shx = File.ReadAllBytes(Path.Combine(m_dir, "a.shx"));
		Func<byte[], int, int> be = (b, i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
		// Lengths are stored in 16-bit words, hence * 2. The index holds a 100-byte header plus 8
		// bytes per record.
		Assert.Equal(new[] { 9994, shp.Length, 9994, shx.Length, 100 + 8 * shapes.Length },
			new[] { be(shp, 0), be(shp, 24) * 2, be(shx, 0), be(shx, 24) * 2, shx.Length });
		Assert.Equal(new[] { 1000, (int)type }, new[] { BitConverter.ToInt32(shp, 28), BitConverter.ToInt32(shp, 32) });

		ShapeFile f = new ShapeFile();
		f.ReadOnly = true;
		f.Open(name, FileMode.FILE_READ);
		Assert.Equal(type, f.ShapeFileType);
		// Start each bound at a value any node will pass, so the first node sets it.
		double[] box = { 1e9, -1e9, 1e9, -1e9, 1e9, -1e9, 1e9, -1e9 };
		for (int i = 0; i < shapes.Length; i++)
		{
			Shape s = f.Read();
			Assert.Equal(Kept(shapes[i], type), Kept(s, type));
			// ShapeID counts from 1 in file order.
			Assert.Equal(i + 1, s.ShapeID);
			foreach (var part in Kept(s, type))
				foreach (var node in part)
					for (int k = 0; k < 4; k++)
					{
						box[2 * k] = Math.Min(box[2 * k], node[k]);
						box[2 * k + 1] = Math.Max(box[2 * k + 1], node[k]);
					}
		}
		Assert.Null(f.Read());
		Assert.Equal(box, Box(f));
		f.Close();
	}

	[Fact]
	public void Appended_shapes_follow_and_seek_finds_a_record()
	{
		string name = Path.Combine(m_dir, "b");
		Shape[] shapes = Sample();
		// A null first record is kept out of the bounds, also when the next shape is appended.
		Write(name, ShapeFileType.SHAPE_TYPE_POLYLINE_Z, FileMode.FILE_WRITE, new Shape());
		Write(name, ShapeFileType.SHAPE_NULL_SHAPE, FileMode.FILE_APPEND, shapes[1]);
		Write(name, ShapeFileType.SHAPE_NULL_SHAPE, FileMode.FILE_APPEND, shapes[0], new Shape());

		ShapeFile f = new ShapeFile();
		f.Open(name, FileMode.FILE_READ);
		Assert.Equal(ShapeFileType.SHAPE_TYPE_POLYLINE_Z, f.ShapeFileType);
		// x runs 0 to 219 (the ring's 0, the line's 20 + 199), y -5 to 10, z 1 to 299, m 0 to
		// 99.5. The null records add nothing.
		Assert.Equal(new double[] { 0, 219, -5, 10, 1, 299, 0, 99.5 }, Box(f));
		// Seek takes a zero-based record index, so 2 gives ShapeID 3. With four records, 4 is past
		// the end.
		f.Seek(2);
		Shape s = f.Read();
		Assert.Equal((3, 2), (s.ShapeID, s.PartCount));
		Assert.Equal(Kept(shapes[0], f.ShapeFileType), Kept(s, f.ShapeFileType));
		// Tuple parts are evaluated left to right: the null shape 4 comes first, then the end of
		// the file.
		Assert.Equal((4, 0), (f.Read().ShapeID, f.Read() == null ? 0 : 1));
		f.Seek(1);
		Assert.Equal(200, f.Read().TotalNodeCount);
		Assert.Throws<Exception>(() => f.Seek(4));
		f.Close();
	}

	[Fact]
	public void Missing_or_foreign_files_and_wrong_uses_throw()
	{
		string name = Path.Combine(m_dir, "c.shp");
		ShapeFile f = new ShapeFile();
		Assert.Throws<Exception>(() => f.Open(name, FileMode.FILE_READ));
		// 100 zero bytes have no 9994 file code, so opening them to append must fail and leave
		// them untouched.
		File.WriteAllBytes(name, new byte[100]);
		File.WriteAllBytes(Path.ChangeExtension(name, ".shx"), new byte[100]);
		Assert.Throws<Exception>(() => f.Open(name, FileMode.FILE_APPEND));
		Assert.Throws<Exception>(() => f.Write(new Shape()));
		f.Close();
		Assert.Equal(new byte[100], File.ReadAllBytes(name));

		f.ReadOnly = true;
		Assert.Throws<Exception>(() => f.Open(name, FileMode.FILE_WRITE));
		f.ReadOnly = false;
		f.ShapeFileType = ShapeFileType.SHAPE_TYPE_POINT;
		f.Open(name, FileMode.FILE_WRITE);
		Assert.Throws<Exception>(() => f.Write(Sample()[0]));
		f.Close();
	}
}
