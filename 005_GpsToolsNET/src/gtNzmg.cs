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
	}
}
