// Stand-in for the web services the program reaches over SOAP (document/literal, SOAP 1.1), on 127.0.0.1:
// - the map find service (FindAddress) and render service (GetMap) behind Locate me!
//   (003 Location/MapPoint/Staging). A plain stand-in, not a geocoder: every non-empty address is
//   "found" at a latitude/longitude derived from a hash of its text, and a map is a drawn grid
//   with a dot per pushpin. An empty address finds nothing.
// - the location service GetLocationInformation (002 and 004 Reference.cs, 003 SynorelService.cs):
//   one reply carries the elements of both contracts (OutdoorMap, IndoorMap, FormattedAddress,
//   FormattedPoI; Map, Address), all made from the longitude, latitude and map size sent.
// The operation is taken from the first element of the SOAP body; the URL path does not matter.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Stubs
{
	public class LocationServer : IDisposable
	{
		private const string MAP_NS = "http://s.mappoint.net/mappoint-30/";
		private const string LOCATION_NS = "http://tempuri.org/";
		private const string SOAP_NS = "http://schemas.xmlsoap.org/soap/envelope/";
		private static readonly CultureInfo INV = CultureInfo.InvariantCulture;

		private HttpListener mListener;
		private Thread mThread;

		/// <summary>
		/// Base address, e.g. http://127.0.0.1:8731/
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// Starts listening on 127.0.0.1; port 0 takes a free port.
		/// </summary>
		public static LocationServer Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			LocationServer server = new LocationServer();
			server.Url = "http://127.0.0.1:" + port + "/";
			server.mListener = new HttpListener();
			server.mListener.Prefixes.Add(server.Url);
			server.mListener.Start();
			server.mThread = new Thread(server.Serve) { IsBackground = true };
			server.mThread.Start();
			return server;
		}

		public void Stop()
		{
			mListener.Close();
			mThread.Join();
		}

		void IDisposable.Dispose() { Stop(); }

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = mListener.GetContext(); }
				catch (Exception) { return; }
				Answer(context);
			}
		}

		private static void Answer(HttpListenerContext context)
		{
			string body;
			try
			{
				XmlDocument request = new XmlDocument();
				request.Load(context.Request.InputStream);
				XmlElement call = (XmlElement)request.GetElementsByTagName("Body", SOAP_NS)[0].SelectSingleNode("*");
				switch (call.LocalName)
				{
					case "FindAddress": body = FindAddress(call); break;
					case "GetMap": body = GetMap(call); break;
					case "GetLocationInformation": body = GetLocationInformation(call); break;
					default: throw new InvalidOperationException("Unknown operation " + call.LocalName);
				}
				context.Response.StatusCode = 200;
			}
			catch (Exception ex)
			{
				body = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>";
				context.Response.StatusCode = 500;
			}
			byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SOAP_NS
				+ "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>
		/// One result with its best map view (1 km square around it); none for an empty address.
		/// </summary>
		private static string FindAddress(XmlElement call)
		{
			XmlElement address = Child(Child(call, "specification"), "InputAddress");
			string text = address == null ? "" : address.InnerText.Trim();
			string results = "";
			if (text.Length > 0)
			{
				uint hash = 2166136261;
				foreach (char c in text.ToUpperInvariant())
					hash = (hash ^ c) * 16777619;
				string latLong = LatLong((hash & 0xFFFF) / 65535.0 * 120 - 60, (hash >> 16) / 65535.0 * 360 - 180);
				results = "<Results><FindResult><FoundLocation><LatLong>" + latLong + "</LatLong><BestMapView><ByHeightWidth><CenterPoint>"
					+ latLong + "</CenterPoint><Height>1</Height><Width>1</Width></ByHeightWidth></BestMapView></FoundLocation></FindResult></Results>";
			}
			return "<FindAddressResponse xmlns=\"" + MAP_NS + "\"><FindAddressResult>" + results + "</FindAddressResult></FindAddressResponse>";
		}

		/// <summary>
		/// One PNG per view, of the size in Options/Format, with the pushpins placed on it.
		/// </summary>
		private static string GetMap(XmlElement call)
		{
			XmlElement spec = Child(call, "specification");
			XmlElement format = Child(Child(spec, "Options"), "Format");
			int width = int.Parse(Child(format, "Width").InnerText, INV);
			int height = int.Parse(Child(format, "Height").InnerText, INV);
			StringBuilder images = new StringBuilder();
			foreach (XmlElement view in Child(spec, "Views").SelectNodes("*"))
			{
				double lat = Number(Child(view, "CenterPoint"), "Latitude"), lon = Number(Child(view, "CenterPoint"), "Longitude");
				double kmPerPixelY = Number(view, "Height") / height, kmPerPixelX = Number(view, "Width") / width;
				List<PointF> pins = new List<PointF>();
				XmlElement pushpins = Child(spec, "Pushpins");
				if (pushpins != null)
					foreach (XmlElement pin in pushpins.SelectNodes("*"))
					{
						XmlElement at = Child(pin, "LatLong");
						pins.Add(new PointF(
							(float)(width / 2.0 + (Number(at, "Longitude") - lon) * 111.32 * Math.Cos(lat * Math.PI / 180) / kmPerPixelX),
							(float)(height / 2.0 - (Number(at, "Latitude") - lat) * 110.57 / kmPerPixelY)));
					}
				images.Append("<MapImage><MimeData><Bits>" + Convert.ToBase64String(Png(width, height, Color.Beige, string.Format(INV, "{0:F5}, {1:F5}", lat, lon), pins))
					+ "</Bits><MimeType>image/png</MimeType></MimeData></MapImage>");
			}
			return "<GetMapResponse xmlns=\"" + MAP_NS + "\"><GetMapResult>" + images + "</GetMapResult></GetMapResponse>";
		}

		private static string GetLocationInformation(XmlElement call)
		{
			decimal lon = decimal.Parse(Child(call, "pLongitude").InnerText, INV), lat = decimal.Parse(Child(call, "pLatitude").InnerText, INV);
			int width = int.Parse(Child(call, "pMapWidth").InnerText, INV), height = int.Parse(Child(call, "pMapHeight").InnerText, INV);
			string address = SecurityElement.Escape(string.Format(INV, "Latitude {0}, Longitude {1}", lat, lon));
			PointF[] centre = { new PointF(width / 2f, height / 2f) };
			string outdoor = Convert.ToBase64String(Png(width, height, Color.Beige, string.Format(INV, "{0}, {1}", lat, lon), centre));
			string indoor = Convert.ToBase64String(Png(width, height, Color.White, "Floor 0", centre));
			return "<GetLocationInformationResponse xmlns=\"" + LOCATION_NS + "\"><GetLocationInformationResult>"
				+ "<OutdoorMap>" + outdoor + "</OutdoorMap><IndoorMap>" + indoor + "</IndoorMap>"
				+ "<FormattedAddress>" + address + "</FormattedAddress><FormattedPoI>Point of interest at " + address + "</FormattedPoI>"
				+ "<Map>" + outdoor + "</Map><Address>" + address + "</Address>"
				+ "</GetLocationInformationResult></GetLocationInformationResponse>";
		}

		/// <summary>
		/// A grid every 20 pixels, the label at the top left and a red dot per pin.
		/// </summary>
		private static byte[] Png(int width, int height, Color back, string label, IEnumerable<PointF> pins)
		{
			using (Bitmap bitmap = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 8))
			using (MemoryStream png = new MemoryStream())
			{
				g.Clear(back);
				for (int x = 0; x < width; x += 20) g.DrawLine(Pens.Gray, x, 0, x, height);
				for (int y = 0; y < height; y += 20) g.DrawLine(Pens.Gray, 0, y, width, y);
				g.DrawString(label, font, Brushes.Black, 2, 2);
				foreach (PointF pin in pins) g.FillEllipse(Brushes.Red, pin.X - 5, pin.Y - 5, 10, 10);
				bitmap.Save(png, ImageFormat.Png);
				return png.ToArray();
			}
		}

		private static string LatLong(double lat, double lon)
		{
			return string.Format(INV, "<Latitude>{0:R}</Latitude><Longitude>{1:R}</Longitude>", lat, lon);
		}

		private static double Number(XmlElement parent, string name)
		{
			return double.Parse(Child(parent, name).InnerText, INV);
		}

		private static XmlElement Child(XmlNode parent, string localName)
		{
			if (parent != null)
				foreach (XmlNode node in parent.ChildNodes)
					if (node is XmlElement && node.LocalName == localName) return (XmlElement)node;
			return null;
		}
	}
}
