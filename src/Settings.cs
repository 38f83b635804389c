namespace selreZa.fiddler.connectionsimulator
{
	using System.Windows.Forms;

	/// <summary>
	/// Process-wide singleton over the persisted user settings. Fields are public and mutable;
	/// command, options and tamper code all share this one instance.
	/// </summary>
	public sealed class Settings
	{
		/// <summary>
		/// The average kb/s of the connection
		/// e.g. 1000 means 1Mb/s , 8000 means 8Mb/s
		/// </summary>
		public int avgBandwidth = 80;
		/// <summary>
		/// Percentage variation e.g. 50 means 50%
		/// </summary>
		public int varyBy = 50;
		/// <summary>
		/// Simulation type
		/// </summary>
		public ConnSimType mode = ConnSimType.Off;
		/// <summary>
		/// The step in kb/s 
		/// </summary>
		public int stepBandwidth = 5; 
		/// <summary>
		/// Triggers transmission speed changes when using the command line
		/// </summary>
		public bool reset_bw = false;

		/// <summary>
		/// Share of the link given to downloads. The upload delay is the download delay times
		/// 100/DownloadPerc, so zero here makes that division produce infinity.
		/// </summary>
		public int DownloadPerc = 25;
		/// <summary>
		/// Whether to return a 404
		/// </summary>
		public bool sim404 = false;
		/// <summary>
		/// How many requests to send before sending back a 404 (0==random)
		/// </summary>
		public int sim404_when = 0;

		private static readonly Settings instance = new Settings();

		// Explicit static constructor to tell C# compiler
		// not to mark type as beforefieldinit
		static Settings()
		{
		}

		/// <summary>
		/// Runs on first use of Instance, so the warning dialogs below appear then, before any
		/// request is shaped.
		/// </summary>
		private Settings()
		{ 
			// Persisted values replace the field initialisers; those initialisers only matter if
			// this constructor changes.
			this.avgBandwidth = Properties.Settings.Default.avgBandwidth;
			this.varyBy = Properties.Settings.Default.VaryBy;
			// Mode is stored as an int, so a stored value with no matching ConnSimType still casts
			// without error.
			this.mode = (ConnSimType)Properties.Settings.Default.Mode ;
			this.stepBandwidth = Properties.Settings.Default.Step;
			this.sim404 = Properties.Settings.Default.sim404;
			this.sim404_when = Properties.Settings.Default.sim404_when;
			this.DownloadPerc = Properties.Settings.Default.DownloadPerc;
			// switch off is on at start up
			if (mode != ConnSimType.Off)
			{
				DialogResult dlRes = MessageBox.Show("Warning: The connection simulator was active when the last session was closed.  Do you with to switch it off?", "Connection Simulator", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (dlRes == System.Windows.Forms.DialogResult.Yes)
				{
					mode = ConnSimType.Off;
					// Saves straight away so the next start does not warn again.
					Save();
				}
			}
			if (sim404 )
			{
				DialogResult dlRes = MessageBox.Show("Warning: The connection simulator will simulate 404's.  Do you with to switch it off?", "Connection Simulator", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (dlRes == System.Windows.Forms.DialogResult.Yes)
				{
					this.sim404 =false;
					Save();
				}
			}
		}

		public static Settings Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Copies every field back and persists it. reset_bw is deliberately not stored, since it
		/// is a one-shot runtime flag.
		/// </summary>
		public void Save()
		{
			Properties.Settings.Default.avgBandwidth = this.avgBandwidth;
			Properties.Settings.Default.VaryBy = this.varyBy;
			Properties.Settings.Default.Mode = (int) this.mode;
			Properties.Settings.Default.Step = this.stepBandwidth;
			Properties.Settings.Default.sim404 = this.sim404;
			Properties.Settings.Default.sim404_when = this.sim404_when;
			Properties.Settings.Default.DownloadPerc = this.DownloadPerc;

			Properties.Settings.Default.Save();
		}

	}
}
