using System;
using System.Windows.Forms;

namespace GpsToolsNET
{
	// Placeholder for NmeaParser's public half and gtNmeaParser.ReadSentence until issue #5 fills
	// them; the issue #5 helper takes this file over.
	public partial class NmeaParser
	{
		public Control Parent { set { throw new NotImplementedException("issue #5"); } }
		public bool NoEvents { get { throw new NotImplementedException("issue #5"); } set { throw new NotImplementedException("issue #5"); } }
		public short ComPort { get { throw new NotImplementedException("issue #5"); } set { throw new NotImplementedException("issue #5"); } }
		public int BaudRate { get { throw new NotImplementedException("issue #5"); } set { throw new NotImplementedException("issue #5"); } }
		public bool PortEnabled { get { throw new NotImplementedException("issue #5"); } set { throw new NotImplementedException("issue #5"); } }
		public GpsFix GetGpsFix(int Timeout, int FixType) { throw new NotImplementedException("issue #5"); }
	}

	internal partial class gtNmeaParser
	{
		public gtNmeaSentence ReadSentence() { throw new NotImplementedException("issue #5"); }
	}
}
