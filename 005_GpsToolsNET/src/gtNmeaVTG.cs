/*
 * Holds a VTG record's validity, ground speed, heading and magnetic variation, filled either from
 * a gtNmeaSentence or through setters. SetSentence reads these values from the fields of a VTG
 * sentence and keeps a counted reference to it. The setters change values and mark
 * m_sentence_dirty. Ground speed is stored in one base unit, and GetGroundSpeed and SetGroundSpeed
 * scale it by a constant chosen by frm. Close releases the sentence and resets all values.
 */
using System;
using System.Runtime.InteropServices;

namespace GpsToolsNET
{
	internal class gtNmeaVTG : gtObject
	{
		private double m_ground_speed;
		private double m_heading;
		private double m_magnetic_variation;
		private bool m_valid;
		private gtNmeaSentence m_sentence;
		private bool m_sentence_dirty;

		/// <summary>
		/// Values are loaded only through SetSentence, so a null sentence or one of another type
		/// leaves the defaults set above.
		/// </summary>
		public gtNmeaVTG(gtNmeaSentence p_sentence)
		{
			bool fail = true;

			try
			{
				m_valid = false;
				m_ground_speed = 0;
				m_heading = 0;
				m_magnetic_variation = 0;
				m_sentence = null;
				m_sentence_dirty = true;

				SetSentence(p_sentence);
				fail = false;
			}
			finally
			{
				if (fail) Destroy();
			}
		}

		public gtNmeaVTG()
		{
			bool fail = true;

			try
			{
				m_valid = false;
				m_ground_speed = 0;
				m_heading = 0;
				m_magnetic_variation = 0;
				m_sentence = null;
				m_sentence_dirty = true;
				fail = false;
			}
			finally
			{
				if (fail) Destroy();
			}
		}

		override public void Close()
		{
			gtNmeaSentence old_sentence = m_sentence;
			if (old_sentence != null)
			{
				if (old_sentence.ReleaseObject() == 0)
				{
					old_sentence = m_sentence;
					if (old_sentence != null) old_sentence.Destroy();
				}
				m_sentence = null;
			}
			m_valid = false;
			m_ground_speed = 0;
			m_heading = 0;
			m_magnetic_variation = 0;
			m_sentence_dirty = true;
		}
	
		public void SetVelocity(double east, double north)
		{
			m_clear_err();

			/* convert east and north velocities into
				ground speed & heading */

			var speed = Math.Sqrt((east * east) + (north * north));
			// Speed is the length of the (east, north) vector divided by the constant that
			// GetGroundSpeed multiplies by for frm 1, so reading it back with frm 1 returns that
			// length.
			m_ground_speed = speed / 0.51444341959472;
			m_sentence_dirty = true;

			// A zero vector has no direction, so the heading is set to 0 instead of being taken
			// from Atan2.
			if ((north == 0) && (east == 0))
			{
				if (m_heading != 0)
				{
					m_heading = 0;
					m_sentence_dirty = true;
				}
			}
			else
			{
				// Turns the math angle, counted anticlockwise from east, into a bearing clockwise
				// from north in degrees, from 0 up to 360. Example: east 1, north 0 gives Atan2 0
				// and a bearing of 90; east -1, north 0 gives pi/2 - pi, which is negative, so 2
				// pi is added, giving 270.
				var trig_bearing = (Math.PI / 2) - Math.Atan2(north, east);
				if (trig_bearing < 0) trig_bearing += Math.PI * 2;
				var hdg = trig_bearing * 180 / Math.PI;
				if (m_heading != hdg)
				{
					m_heading = hdg;
					m_sentence_dirty = true;
				}
			}
		}

		/// <summary>
		/// frm 1 to 3 multiply the stored value by a constant; any other frm, including 0, returns
		/// it unchanged.
		/// </summary>
		public double GetGroundSpeed(int frm)
		{
			double speed;
			switch (frm)
			{
				case 1:
					speed = m_ground_speed * 0.51444341959472;
					break;

				case 2:
					speed = m_ground_speed * 1.85199631054099;
					break;

				case 3:
					speed = m_ground_speed * 1.1507771555;
					break;

				default:
					speed = m_ground_speed;
					break;
			}
			return speed;
		}

		/// <summary>
		/// Inverse of GetGroundSpeed for frm 0 to 3; for example, frm 2 with speed 1.85199631054099
		/// stores 1. Any other frm leaves knots at 0, so the stored speed becomes 0.
		/// </summary>
		public void SetGroundSpeed(double speed, int frm)
		{
			double knots = 0;
			switch (frm)
			{
				case 0:
					knots = speed;
					break;

				case 1:
					knots = speed / 0.51444341959472;
					break;

				case 2:
					knots = speed / 1.85199631054099;
					break;

				case 3:
					knots = speed / 1.1507771555;
					break;
			}
			m_ground_speed = knots;
			m_sentence_dirty = true;
		}

		public double GetHeading()
		{
			return m_heading;
		}

		public void SetHeading(double heading)
		{
			if (m_heading != heading)
			{
				m_heading = heading;
				m_sentence_dirty = true;
			}
		}

		public double GetMagneticVariation()
		{
			return m_magnetic_variation;
		}

		public void SetMagneticVariation(double variation)
		{
			if (m_magnetic_variation != variation)
			{
				m_magnetic_variation = variation;
				m_sentence_dirty = true;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetValid()
		{
			return m_valid;
		}

		public void SetValid([MarshalAs(UnmanagedType.U1)] bool valid)
		{
			if (m_valid != valid)
			{
				m_valid = valid;
				m_sentence_dirty = true;
			}
		}

		public void SetSentence(gtNmeaSentence sentence)
		{
			if (sentence != null)
			{
				if (sentence.GetCmd() == gtNmeaCmd.TYPE_VTG)
				{
					// The reference is taken before Close releases the old sentence, so the same
					// object survives being set again.
					sentence.AddReference();
					Close();

					gtNmeaSentence old_sentence = m_sentence;
					if (old_sentence != null)
					{
						if (old_sentence.ReleaseObject() == 0)
						{
							old_sentence = m_sentence;
							if (old_sentence != null) old_sentence.Destroy();
						}
						m_sentence = null;
					}

					m_sentence = sentence;

					// Field 2 counts as valid only when its first character is 'T'; each field
					// string is released after use and destroyed when ReleaseObject returns 0.
					gtString string_fld = sentence.GetField(2);
					if (string_fld != null)
					{
						m_valid = string_fld.GetChar(0) == 'T';
						if (string_fld.ReleaseObject() == 0) string_fld.Destroy();
					}

					string_fld = m_sentence.GetField(5);
					if (string_fld != null)
					{
						m_ground_speed = string_fld.ToDouble();
						if (string_fld.ReleaseObject() == 0) string_fld.Destroy();
					}

					string_fld = m_sentence.GetField(1);
					if (string_fld != null)
					{
						m_heading = string_fld.ToDouble();
						if (string_fld.ReleaseObject() == 0) string_fld.Destroy();
					}

					// Field 3 holds a second heading. When it is nonzero, the variation is field 1
					// minus it, so 100 and 95 give 5; otherwise the variation stays at 0, as Close
					// left it.
					string_fld = m_sentence.GetField(3);
					if (string_fld != null)
					{
						var magnetic_heading = string_fld.ToDouble();
						if (magnetic_heading != 0)
						{
							m_magnetic_variation = m_heading - magnetic_heading;
						}
						if (string_fld.ReleaseObject() == 0) string_fld.Destroy();
					}
					// The values now match the held sentence, so the record is no longer dirty.
					m_sentence_dirty = false;
				}
			}
		}

		private void m_init()
		{
			m_valid = false;
			m_ground_speed = 0;
			m_heading = 0;
			m_magnetic_variation = 0;
			m_sentence = null;
			m_sentence_dirty = true;
		}

		/// <summary>
		/// Same bearing conversion as in SetVelocity, applied to an angle already taken from Atan2.
		/// </summary>
		private double m_trig_to_bearing(double v)
		{
			v = (Math.PI / 2) - v;
			if (v < 0) v += Math.PI * 2;
			return (v * 180 / Math.PI);
		}

		public void gtNmeaVTG_release()
		{
			GC.SuppressFinalize(this);
			this.Close();
		}
	}
}
