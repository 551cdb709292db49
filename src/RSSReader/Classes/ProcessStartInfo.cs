namespace RSSReader.Classes
{
	/// <summary>
	/// ProcessStartInfo replacement.
	/// Describes all parameters necesary for starting System process.
	/// </summary>
	public sealed class ProcessStartInfo
	{
		/// <summary>
		/// A plain container for process launch settings. It stores values only and starts nothing
		/// by itself.
		/// </summary>
		private string m_filename; //name of process
		private string m_arguments; //arguments for process
		private bool m_shellexecute; //start process from shell?
		private string m_verb; //verb when starting from shell
		private ProcessWindowStyle m_style; //process window style

		/// <summary>
		/// Constructs new instance
		/// </summary>
		public ProcessStartInfo()
		{
			// Shell execution and a normal window are the defaults. The file name, arguments and
			// verb stay null until set.
			m_shellexecute=true; //start from shell
			m_style=ProcessWindowStyle.Normal; //start normally
		}

		/// <summary>
		/// Constructs new instance used to start specified application
		/// </summary>
		/// <param name="fileName">Name of file to start</param>
		public ProcessStartInfo(string fileName) : this()
		{
			m_filename = fileName;
		}
        
		/// <summary>
		/// Constructs new instance used to start specified application.
		/// Additionaly sets arguments for process.
		/// </summary>
		/// <param name="fileName">Name of file to start</param>
		/// <param name="arguments">Command-line arguments for process</param>
		public ProcessStartInfo(string fileName, string arguments) : this(fileName)
		{
			m_arguments = arguments;
		}

        //Properties
		/// <summary>
		/// Arguments for process encapsulated in one string
		/// </summary>
		public string Arguments
		{
			get {return m_arguments;}
			set {m_arguments=value;}
		}
        
		/// <summary>
		/// Name of file to start
		/// </summary>
		public string FileName
		{
			get {return m_filename;}
			set {m_filename=value;}
		}

		/// <summary>
		/// Start process from shell?
		/// </summary>
		public bool UseShellExecute
		{
			get {return m_shellexecute;}
			set {m_shellexecute=value;}
		}

		/// <summary>
		/// Verb which should be used when starting process
		/// </summary>
		/// <remarks>
		/// Meaning of verb depends on processor:
		/// Pocket PC & Windows CE.Net have no defined verbs (?).
		/// Unmanaged Windows 95 shell uses following verbs:
		/// open - open file in main application;
		/// openas - same as open but asks for default application;
		/// print - print file using default app;
		/// play - play file as sound file
		/// </remarks>
		public string Verb
		{
			get {return m_verb;}
			set {m_verb=value;}
		}

		/// <summary>
		/// Requested style for process window
		/// </summary>
		public ProcessWindowStyle WindowStyle
		{
			get {return m_style;}
			set {m_style=value;}
		}
	
		/// <summary>
		/// Window styles for process startup
		/// </summary>
		public enum ProcessWindowStyle:int
		{
			/// <summary>
			/// Normal window style
			/// </summary>
			Normal=1,
			/// <summary>
			/// Start process in maximized window
			/// </summary>
			Maximized=3,
			/// <summary>
			/// Start process hidden
			/// </summary>
			Hidden=0,
			/// <summary>
			/// Start process minimized
			/// </summary>
			Minimized=2
		}
	}
}
