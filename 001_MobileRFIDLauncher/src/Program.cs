/*
 * Runs the Pritatro form as the program's window; any unhandled error is written to debug output
 * and then rethrown.
 */
using System;
using System.Diagnostics;

using System.Windows.Forms;

namespace MobileRFIDLauncher
{
	internal static class Program
	{

		[MTAThread]
		private static void Main()
		{
			try
			{
				Application.Run(new Pritatro());
			}
			catch (Exception ex)
			{
				Debug.WriteLine("An unexpected error occurred.\n" + ex.Message);
				throw;
			}
		}
	}
}
