/*
 * Wraps a GpsToolsNET.Position so the rest of the program can build, read and convert positions
 * through gtObject types such as gtString. Most methods forward to the wrapped Position inside a
 * try/catch. There, a thrown exception is recorded as error 10005 with its message through
 * m_to_gt_err, and the method returns 0, false or null instead. The constructors fill the Position
 * from radians, from degree-minute strings, from nothing, or adopt an existing Position, and Copy
 * uses that last form to wrap the copy it gets back.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GpsToolsNET;
namespace GpsShapeNET
{
	internal class gtPosition : gtObject
	{
		/// <summary>
		/// GetNetPosition hands out this same instance, so a change made through either side is
		/// seen by both.
		/// </summary>
		private GpsToolsNET.Position m_pPosition=null;



		/// ------------------------------------

		public gtPosition(double lat,double lon,double alt_sea_level, double alt_elipsoid, short datum_inx)
		{
			bool constructed = false;
			try
			{
				m_pPosition = new GpsToolsNET.Position();
			    // The datum is set before any coordinate, so each later setter works on a position
			    // that already carries it.
			    SetDatum(datum_inx);
			    SetLatitudeRads(lat);		//lat 
			    SetLongitudeRads(lon);	//lon
			    // SetAltitude is called with 1 for alt_elipsoid and 0 for alt_sea_level, the same
			    // codes GetAltitude takes; an error in any step is recorded but does not stop
			    // construction.
			    SetAltitude(alt_elipsoid,1);
			    SetAltitude(alt_sea_level,0);
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		/// ------------------------------------

		public gtPosition(gtString lat, gtString lon, gtString hemi_lat, gtString hemi_lon, gtString alt_sea_level,
						  gtString alt_elipsoid, short datum_inx)
		{
			bool constructed = false;
			try
			{
				m_pPosition = new GpsToolsNET.Position();

				double alt_ga=0;
				short deg=0,min=0;
				double sec=0;
					 
				SetDatum(datum_inx);

				// ParseDDMM fills deg, min and sec by reference; the same variables are then
				// reused for the longitude.
				gtNmeaSentence.ParseDDMM(lat,ref deg,ref min,ref sec);
				SetLatitudeDMS(deg,min,sec,hemi_lat);

				gtNmeaSentence.ParseDDMM(lon, ref deg, ref min, ref sec);
				SetLongitudeDMS(deg,min,sec,hemi_lon);

				/// convert alt_sea_level to double
				if(alt_sea_level!=null && alt_sea_level.Len()!=0)
				{
					alt_ga=alt_sea_level.ToDouble();
					SetAltitude(alt_ga,0);
				}

				/// convert alt_elipsoid and ADD the geoidal alt
				if(alt_elipsoid!=null && alt_elipsoid.Len()!=0)
					SetAltitude(alt_elipsoid.ToDouble()+alt_ga,1);
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		/// ------------------------------------

		public gtPosition([MarshalAs(UnmanagedType.U1)] bool license_ok)
		{
			bool constructed = false;
			try
			{
				// Creates an empty Position for the setters to fill.
				m_pPosition = new GpsToolsNET.Position();
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		/// ------------------------------------

		public gtPosition(GpsToolsNET.Position pos)
		{
			bool constructed = false;
			try
			{
				// Keeps the given instance itself rather than a copy, so the caller and this
				// object share it.
				m_pPosition=pos;
				constructed = true;
			}
			finally
			{
				if (!constructed) Dispose();
			}
		}

		/// ------------------------------------
		#region Copy, Modified, Same, Make Same, Distance, Bearing, Move

		public gtPosition Copy()
		{
			Position pos;
		
			try
			{
				// A null result from the library, or an exception, gives null to the caller.
				pos=m_pPosition.Copy();
				if(pos!=null)
					return (new gtPosition(pos));
				else
					return(null);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(null);
		}

		/// ------------------------------------

		public int GetModifiedCount()
		{
			// Sits outside any try, so a failure here reaches the caller instead of the error
			// code.
			return(m_pPosition.ModifiedCount);
		}

		/// ------------------------------------

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsSameGrid(gtPosition pos)
		{
			try
			{
				// A null argument is passed to the library as null; whatever it throws becomes
				// error 10005 and false.
				Position other = pos != null ? pos.m_pPosition : null;

				return m_pPosition.IsSameGrid(other);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(false);
		}

		/// ------------------------------------

		[return: MarshalAs(UnmanagedType.U1)]
		public bool IsSameDatum(gtPosition pos)
		{
			try
			{
				Position other = pos != null ? pos.m_pPosition : null;

				return m_pPosition.IsSameDatum(other);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(false);
		}

		/// ------------------------------------

		public void MakeSameGrid(gtPosition pos)
		{
			try
			{
				Position other = pos != null ? pos.m_pPosition : null;

				m_pPosition.MakeSameGrid(other);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void MakeSameDatum(gtPosition pos)
		{
			try
			{
				Position other = pos != null ? pos.m_pPosition : null;

				m_pPosition.MakeSameDatum(other);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public double Distance(gtPosition pos2,int method)
		{
			try
			{
				Position other = pos2 != null ? pos2.m_pPosition : null;

				// method is passed to the library unchanged; on failure the result is 0, which
				// looks the same as a zero distance.
				return (m_pPosition.Distance(other,method));
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(0);
		}

		/// ------------------------------------

		public double BearingDeg(gtPosition pos2,int method)
		{
			// The target is picked outside the try because the null check cannot throw.
			Position target = pos2 != null ? pos2.m_pPosition : null;
			double v = 0;

			try
			{
				v = m_pPosition.Bearing(target, method);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}

		/// ------------------------------------

		public void MoveDeg(double distance,double bearing,int method)
		{
			try
			{
				m_pPosition.Move(distance,bearing,method);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}
		/// ------------------------------------

		#endregion
		/// ------------------------------------
		#region Get/Set

		public double GetAltitude(short frm)
		{
			double v = 0;

			try
			{
				// frm selects the altitude kind, with the codes the constructors use.
				v = m_pPosition.Altitude(frm);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}

		/// ------------------------------------

		public gtString GetLatitudeString(short frm)
		{
			string str = null;

			try
			{
				str=m_pPosition.LatitudeString(frm);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		
			// On failure the result is null rather than an empty gtString.
			return str != null ? new gtString(str) : null;
		}

		/// ------------------------------------

		public gtString GetLongitudeString(short frm)
		{
			string str = null;

			try
			{
				str=m_pPosition.LongitudeString(frm);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		
			return str != null ? new gtString(str) : null;
		}

		/// ------------------------------------

		public double GetLatitudeRads()
		{
			double v = 0;

			try
			{
				// Radians here; GetLatitudeDecDeg reads the decimal-degree property of the same
				// position.
				v=m_pPosition.LatitudeRads;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}

		/// ------------------------------------

		public double GetLongitudeRads()
		{
			double v = 0;

			try
			{
				v=m_pPosition.LongitudeRads;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}

		/// ------------------------------------

		public void SetLatitudeRads(double v)
		{
			try
			{
				m_pPosition.LatitudeRads = v;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void SetLongitudeRads(double v)
		{
			try
			{
				m_pPosition.LongitudeRads = v;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public double GetLatitudeDecDeg()
		{
			double v = 0;

			try
			{
				v=m_pPosition.Latitude;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}

		/// ------------------------------------

		public double GetLongitudeDecDeg()
		{
			double v = 0;

			try
			{
				v=m_pPosition.Longitude;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}

		/// ------------------------------------

		public void SetLatitudeDecDeg(double v)
		{
			try
			{
				m_pPosition.Latitude=v;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void SetLongitudeDecDeg(double v)
		{
			try
			{
				m_pPosition.Longitude=v;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void SetLatitudeDMS(double degrees,double minutes,double seconds,gtString hemi)
		{
			// A null hemisphere is passed to the library as null.
			string strHemi = hemi != null ? hemi.NETGetString() : null;

			try
			{
				m_pPosition.SetLatitudeDMS(degrees,minutes,seconds, strHemi);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void SetLongitudeDMS(double degrees,double minutes,double seconds,gtString hemi)
		{
            string strHemi = hemi != null ? hemi.NETGetString() : null;

            try
			{
				m_pPosition.SetLongitudeDMS(degrees,minutes,seconds, strHemi);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void SetAltitude(double alt,short frm)
		{
			try
			{
				m_pPosition.SetAltitude(alt,frm);
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void SetDatum(short datum_inx)
		{
			try
			{
				// The short is cast straight to the Datum enum; a C# enum cast does no range
				// check, so any value reaches the library.
				m_pPosition.Datum=(Datum)datum_inx;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

	
		/// ------------------------------------

		public short GetDatum()
		{
			short v = 0;

			try
			{
				// The reverse cast; on failure the result is 0.
				v=(short)m_pPosition.Datum;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		
			return(v);
		}

		/// ------------------------------------

		public double GetEasting()
		{
			double v = 0;

			try
			{
				v=m_pPosition.Easting;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}

		/// ------------------------------------

		public double GetNorthing()
		{
			double v = 0;

			try
			{
				v=m_pPosition.Northing;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return(v);
		}


		/// ------------------------------------

		public void SetEasting(double v)
		{
			try
			{
				m_pPosition.Easting=v;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public void SetNorthing(double v)
		{
			try
			{
				m_pPosition.Northing=v;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}
		/// ------------------------------------

		public void SetZoneStr(gtString zone_str)
		{
			string zone = zone_str != null ? zone_str.NETGetString() : null;

			try
			{
				// A null gtString sets the zone to null.
				m_pPosition.Zone=zone;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public gtString GetZoneStr()
		{
			string zone = null;

			try
			{
				zone=m_pPosition.Zone;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}

			return zone != null ? new gtString(zone) : null;
		}

		/// ------------------------------------
		///

		public void SetGrid(short grid_inx)
		{
			try
			{
				// Cast like SetDatum, with no range check here.
				m_pPosition.Grid=(Grid)grid_inx;
			}
			catch(Exception ex)
			{m_to_gt_err(ex);}
		}

		/// ------------------------------------

		public short GetGrid()
		{
            short v = 0;
            
            try
            {
			    v=(short)m_pPosition.Grid;
            }
            catch(Exception ex)
            {m_to_gt_err(ex);}
		
			return(v);
		}

		/// ------------------------------------

		#endregion
		/// ------------------------------------
		#region GetNetPosition

		public Position GetNetPosition()
		{
			// Adds no reference and no copy; callers work on the live wrapped object.
			return(m_pPosition);
		}
		#endregion
		/// ------------------------------------
		#region m_to_gt_err

		private unsafe void m_to_gt_err(Exception ex)
		{
            // The byte pointer belongs to tmpString, which is disposed straight after m_set_err
            // returns.
            gtString tmpString = new gtString(ex.Message);
            m_set_err(10005, tmpString.CharString());
            tmpString.Dispose();
        }
        #endregion
        /// ------------------------------------

    }
}
