using System;
using System.Windows.Forms;

namespace MAXButtonsPanel
{
	internal static class Program
	{
		/// <summary>
		/// The MT4 expert starts the panel with its chart's window handle as the first argument.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.Run(new MainPanel());
		}
	}
}
