/*
 * Runs MainForm as the application's main window; any unhandled exception is written to debug
 * output and then rethrown.
 */
using System;
using System.Diagnostics;

using System.Windows.Forms;
using MelnoNia.Components;

namespace MelnoNia
{
	internal static class Program
	{

		[MTAThread]
		private static void Main()
		{
			try
			{
				Application.Run(new MainForm());
			}
			catch (Exception ex)
			{
				Debug.WriteLine("An unexpected error occurred.\n" + ex.Message);
				throw;
			}
		}
	}
}
