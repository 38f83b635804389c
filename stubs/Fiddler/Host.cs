// A plain stand-in for the Fiddler host program, so that the connection simulator loads and runs
// as it does there: its main window, extension loading, QuickExec and a virtual clock for each
// session's timers. Written from the extension's callers; not Fiddler's own code.
namespace Fiddler
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;

	public static class FiddlerApplication
	{
		public static frmHost UI;

		/// <summary>
		/// Fiddler.exe extension.dll requests.txt
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			frmHost ui = new frmHost();
			ui.LoadExtensions(args[0]);
			foreach (string line in File.ReadAllLines(args[1]))
				if (line.Trim().Length > 0)
					ui.Run(line);
			Application.Run(ui);
		}
	}

	/// <summary>
	/// The main window: the menu bar, the session list and the QuickExec box.
	/// </summary>
	public class frmHost : Form
	{
		public MainMenu mnuMain = new MainMenu();
		private ListView lvSessions = new ListView();
		private TextBox txtQuickExec = new TextBox();
		private List<IFiddlerExtension> extensions = new List<IFiddlerExtension>();

		/// <summary>
		/// The virtual clock starts at midnight today, so that a run repeats to the millisecond.
		/// </summary>
		private DateTime clock = DateTime.Today;

		public frmHost()
		{
			FiddlerApplication.UI = this;
			this.Text = "Fiddler (stand-in)";
			this.ClientSize = new System.Drawing.Size(900, 400);
			this.Menu = mnuMain;
			mnuMain.MenuItems.Add("&Session", new MenuItem[] { new MenuItem("&Replay", delegate
			{
				foreach (Session s in GetSelectedSessions())
					Run(s.line);
			}) });

			lvSessions.Name = "lvSessions";
			lvSessions.View = View.Details;
			lvSessions.FullRowSelect = true;
			lvSessions.Dock = DockStyle.Fill;
			lvSessions.Columns.Add("#", 40);
			lvSessions.Columns.Add("Result", 60);
			lvSessions.Columns.Add("URL", 300);
			lvSessions.Columns.Add("Custom", 480);

			txtQuickExec.Dock = DockStyle.Bottom;
			txtQuickExec.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter && Exec(txtQuickExec.Text))
					txtQuickExec.Clear();
			};

			this.Controls.Add(lvSessions);
			this.Controls.Add(txtQuickExec);
			this.FormClosed += delegate
			{
				foreach (IFiddlerExtension ext in extensions)
					ext.OnBeforeUnload();
			};
		}

		/// <summary>
		/// Creates every public class of the assembly that implements an extension interface and
		/// calls its OnLoad. The assemblies it needs are found beside it.
		/// </summary>
		public void LoadExtensions(string assemblyPath)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(assemblyPath));
			AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
			{
				string path = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(path) ? Assembly.LoadFrom(path) : null;
			};
			foreach (Type type in Assembly.LoadFrom(assemblyPath).GetExportedTypes())
			{
				if (type.IsClass && !type.IsAbstract && typeof(IFiddlerExtension).IsAssignableFrom(type))
				{
					IFiddlerExtension ext = (IFiddlerExtension)Activator.CreateInstance(type);
					ext.OnLoad();
					extensions.Add(ext);
				}
			}
		}

		/// <summary>
		/// Hands a QuickExec line to each handler until one takes it.
		/// </summary>
		public bool Exec(string command)
		{
			foreach (IFiddlerExtension ext in extensions)
			{
				IHandleExecAction handler = ext as IHandleExecAction;
				if (handler != null && handler.OnExecAction(command))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs one request, given as "URL responseCode requestBytes responseBytes serverMs",
		/// through the extensions, times it on the virtual clock and lists it.
		/// </summary>
		public Session Run(string line)
		{
			string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			Session s = new Session(fields[0], int.Parse(fields[2]));
			s.line = line;
			foreach (IFiddlerExtension ext in extensions)
			{
				IAutoTamper tamper = ext as IAutoTamper;
				if (tamper != null)
					tamper.AutoTamperRequestBefore(s);
			}

			// A session failed by an extension already has its response and is never sent.
			bool failed = s.responseCode != 0;
			s.Timers.ClientBeginRequest = s.Timers.FiddlerBeginRequest = clock;
			if (!failed)
			{
				s.SetResponse(int.Parse(fields[1]), int.Parse(fields[3]));
				clock = clock.AddMilliseconds(Kilobytes(s.requestBodyBytes, s.oRequest.headers) * Delay(s, "request-trickle-delay"));
			}
			s.Timers.ServerGotRequest = clock;
			if (!failed)
				clock = clock.AddMilliseconds(int.Parse(fields[4]));
			s.Timers.ServerBeginResponse = s.Timers.ClientBeginResponse = clock;
			clock = clock.AddMilliseconds(Kilobytes(s.responseBodyBytes, s.oResponse.headers) * Delay(s, "response-trickle-delay"));
			s.Timers.ClientDoneResponse = clock;

			ListViewItem item = lvSessions.Items.Add((lvSessions.Items.Count + 1).ToString());
			item.SubItems.Add(s.responseCode.ToString());
			item.SubItems.Add(s.url);
			item.SubItems.Add(s["ui-customcolumn"]);
			item.Tag = s;
			return s;
		}

		private static double Kilobytes(byte[] body, Headers headers)
		{
			return (body.Length + headers.ByteCount()) / 1024.0;
		}

		/// <summary>
		/// A trickle delay in ms per KB; 0 when unset.
		/// </summary>
		private static int Delay(Session s, string flag)
		{
			int ms;
			int.TryParse(s[flag], out ms);
			return ms;
		}

		/// <summary>
		/// The selected sessions, in list order.
		/// </summary>
		public Session[] GetSelectedSessions()
		{
			List<Session> selected = new List<Session>();
			foreach (ListViewItem item in lvSessions.Items)
				if (item.Selected)
					selected.Add((Session)item.Tag);
			return selected.ToArray();
		}
	}
}
