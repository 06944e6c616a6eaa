namespace GpsToolsNET
{
	internal class gtNzmg
	{
		/// <summary>
		/// These helpers write into cr and return it; cr may be one of the inputs, because each
		/// output component reads only the same component of the inputs.
		/// </summary>
		unsafe private static nz_complex* cadd(nz_complex* cr, nz_complex* c1, nz_complex* c2)
		{

			cr->dx = c1->dx + c2->dx;
			cr->dy = c1->dy + c2->dy;
			return cr;
		}

		unsafe private static nz_complex* csub(nz_complex* cr, nz_complex* c1, nz_complex* c2)
		{
			cr->dx = c1->dx - c2->dx;
			cr->dy = c1->dy - c2->dy;
			return cr;
		}

		unsafe private static nz_complex* cscale(nz_complex* cr, nz_complex* c1, double sc)
		{
			cr->dx = c1->dx * sc;
			cr->dy = c1->dy * sc;
			return cr;
		}

		/// <summary>
		/// cmult and cdiv may also write into one of their inputs: they read both inputs before
		/// writing.
		/// </summary>
		unsafe private static nz_complex* cmult(nz_complex* cr, nz_complex* c1, nz_complex* c2)
		{
			double dx = c1->dx * c2->dx - c1->dy * c2->dy;
			double dy = c1->dx * c2->dy + c1->dy * c2->dx;
			cr->dx = dx;
			cr->dy = dy;
			return cr;
		}

		unsafe private static nz_complex* cdiv(nz_complex* cr, nz_complex* c1, nz_complex* c2)
		{
			double den = c2->dx * c2->dx + c2->dy * c2->dy;
			double dx = (c1->dx * c2->dx + c1->dy * c2->dy) / den;
			double dy = (c1->dy * c2->dx - c1->dx * c2->dy) / den;
			cr->dx = dx;
			cr->dy = dy;
			return cr;
		}

		// The published NZMG series: a for the isometric latitude, b and c (real, imaginary) for
		// the complex polynomial and its inverse, d back to latitude.
		private static readonly double[] m_a = { 0.6399175073, -0.1358797613, 0.063294409, -0.02526853, 0.0117879,
			-0.0055161, 0.0026906, -0.001333, 0.00067, -0.00034 };
		private static readonly double[,] m_b = { { 0.7557853228, 0.0 }, { 0.249204646, 0.003371507 },
			{ -0.001541739, 0.041058560 }, { -0.10162907, 0.01727609 }, { -0.26623489, -0.36249218 },
			{ -0.6870983, -1.1651967 } };
		private static readonly double[,] m_c = { { 1.3231270439, 0.0 }, { -0.577245789, -0.007809598 },
			{ 0.508307513, -0.112208952 }, { -0.15094762, 0.18200602 }, { 1.01418179, 1.64497696 },
			{ 1.9660549, 2.5127645 } };
		private static readonly double[] m_d = { 1.5627014243, 0.5185406398, -0.03333098, -0.1052906, -0.0368594,
			0.007317, 0.01220, 0.00394, -0.0013 };

		/// <summary>
		/// dlat and dlon are the offsets from the origin in radians. The result, times the
		/// semi-major axis, is northing (dx) and easting (dy) from the false origin.
		/// </summary>
		unsafe public static void Forward(double dlat, double dlon, nz_complex* z)
		{
			// The latitude offset counts in units of 100000 seconds of arc.
			double dphi = dlat * 180.0 / System.Math.PI * 3600.0 * 1.0E-5;
			double dpsi = 0.0;
			double pw = 1.0;
			for (int i = 0; i < 10; i++)
			{
				pw *= dphi;
				dpsi += m_a[i] * pw;
			}
			nz_complex zeta, power, coef, term;
			zeta.dx = dpsi;
			zeta.dy = dlon;
			power.dx = 1.0;
			power.dy = 0.0;
			z->dx = 0.0;
			z->dy = 0.0;
			for (int i = 0; i < 6; i++)
			{
				cmult(&power, &power, &zeta);
				coef.dx = m_b[i, 0];
				coef.dy = m_b[i, 1];
				cadd(z, z, cmult(&term, &coef, &power));
			}
		}

		/// <summary>
		/// The inverse of Forward: the series with c gives a start, two Newton steps on the b
		/// polynomial refine it.
		/// </summary>
		unsafe public static void Inverse(nz_complex* z, double* dlat, double* dlon)
		{
			nz_complex zeta, power, coef, term, num, den;
			power.dx = 1.0;
			power.dy = 0.0;
			zeta.dx = 0.0;
			zeta.dy = 0.0;
			for (int i = 0; i < 6; i++)
			{
				cmult(&power, &power, z);
				coef.dx = m_c[i, 0];
				coef.dy = m_c[i, 1];
				cadd(&zeta, &zeta, cmult(&term, &coef, &power));
			}
			for (int it = 0; it < 2; it++)
			{
				num = *z;
				den.dx = 0.0;
				den.dy = 0.0;
				power.dx = 1.0;
				power.dy = 0.0;
				for (int i = 0; i < 6; i++)
				{
					coef.dx = m_b[i, 0];
					coef.dy = m_b[i, 1];
					// den adds (i+1) b zeta^i, num adds i b zeta^(i+1).
					cadd(&den, &den, cscale(&term, cmult(&term, &coef, &power), i + 1));
					cmult(&power, &power, &zeta);
					cadd(&num, &num, cscale(&term, cmult(&term, &coef, &power), i));
				}
				cdiv(&zeta, &num, &den);
			}
			double dpsi = zeta.dx;
			double dphi = 0.0;
			double pw = 1.0;
			for (int i = 0; i < 9; i++)
			{
				pw *= dpsi;
				dphi += m_d[i] * pw;
			}
			*dlat = dphi * 1.0E5 / 3600.0 * System.Math.PI / 180.0;
			*dlon = zeta.dy;
		}
	}
}
