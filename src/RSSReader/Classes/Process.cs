namespace RSSReader.Classes
{
	/// <summary>
	/// Process replacement.
	/// Starts a file through the system shell, as the ProcessStartInfo describes it.
	/// </summary>
	public sealed class Process
	{
		/// <summary>
		/// Opens the file with the application that the system has for it.
		/// </summary>
		/// <param name="fileName">Name of file to start</param>
		public static void Start(string fileName)
		{
			ProcessStartInfo info = new ProcessStartInfo(fileName);
			System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(info.FileName, info.Arguments);
			startInfo.UseShellExecute = info.UseShellExecute;
			startInfo.Verb = info.Verb;
			if(info.UseShellExecute && System.IO.Path.DirectorySeparatorChar == '/')
			{
				// Mono runs a document itself rather than through the shell, so the
				// desktop's opener is started with it.
				startInfo.FileName = "xdg-open";
				startInfo.Arguments = "\"" + info.FileName.Replace('\\', '/') + "\"";
				startInfo.UseShellExecute = false;
			}
			System.Diagnostics.Process.Start(startInfo);
		}
	}
}
