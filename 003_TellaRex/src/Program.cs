using System;
using System.Windows.Forms;
using TellaRex.Gui;

namespace TellaRex
{
	/// <summary>
	/// Entry point. The main form creates its own model, so only the form is made here.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
