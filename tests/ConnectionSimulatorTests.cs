/*
 * The tests load the extension into frmHost and drive it through QuickExec lines, request lines,
 * session selection and the extension's own forms. Requests are timed on the host's virtual clock,
 * so trickle delays and chart values can be checked exactly. One Settings instance is shared by
 * all tests. The constructor resets it, while Persisted reads back what was saved. PipeSizes pulls
 * the shaped bandwidth out of each session's custom column, and AssertBarsPerSession checks the
 * per-second throughput bars.
 */
namespace selreZa.fiddler.connectionsimulator.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;

	using Fiddler;
	using Xunit;
	using ZedGraph;

	/// <summary>
	/// Runs the extension in the Fiddler stand-in, joined as the host joins it. Each test starts
	/// from the default settings; the run needs a display and a fresh settings folder.
	/// </summary>
	public class ConnectionSimulatorTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so the constructor resets this shared
		/// object every time. The reset is not saved, so stored values change only through commands
		/// or the OK button.
		/// </summary>
		private Settings settings = Settings.Instance;

		public ConnectionSimulatorTests()
		{
			settings.mode = ConnSimType.Off;
			settings.avgBandwidth = 80;
			settings.varyBy = 50;
			settings.stepBandwidth = 5;
			settings.DownloadPerc = 25;
			settings.sim404 = false;
			settings.sim404_when = 0;
			settings.reset_bw = false;
		}

		private static frmHost LoadHost()
		{
			frmHost host = new frmHost();
			// The extension's own assembly is loaded the way the host loads any assembly, creating
			// each extension class in it and calling OnLoad.
			host.LoadExtensions(typeof(ConnSimulator).Assembly.Location);
			return host;
		}

		private static Properties.Settings Persisted()
		{
			// Reload rereads the stored values, so the assertions see what Save wrote rather than
			// cached values.
			Properties.Settings.Default.Reload();
			return Properties.Settings.Default;
		}

		/// <summary>
		/// The PipeSize that each of n requests was shaped with.
		/// </summary>
		private static List<int> PipeSizes(frmHost host, int n)
		{
			List<int> sizes = new List<int>();
			for (int i = 0; i < n; i++)
			{
				// Each line asks for a 200 response, 500 request bytes, 5000 response bytes and 10
				// ms of server time.
				Session s = host.Run("http://example.com/" + i + " 200 500 5000 10");
				// This takes the digits after "[PipeSize=" up to the parenthesis. It needs a
				// shaping mode: with Off the column stays null, and Regex.Match throws on null
				// input.
				sizes.Add(int.Parse(Regex.Match(s["ui-customcolumn"], @"\[PipeSize=(\d+)\(").Groups[1].Value));
			}
			return sizes;
		}

		[Fact]
		public void LoadAddsTheBandwidthSimulationMenu()
		{
			frmHost host = LoadHost();

			MenuItem parent = host.mnuMain.MenuItems.Cast<MenuItem>().Single(m => m.Text == "&Bandwidth Simulation");
			Assert.Equal(new[] { "Configure...", "Visualise Selected...", "About..." }, parent.MenuItems.Cast<MenuItem>().Select(m => m.Text));
		}

		[Fact]
		public void SimulateCommandsChangeAndPersistTheSettings()
		{
			frmHost host = LoadHost();

			// The lowercase line shows that commands are matched regardless of case; each accepted
			// command returns true.
			Assert.True(host.Exec("SIMULATE BANDWIDTH 200"));
			Assert.True(host.Exec("simulate variance 30"));
			Assert.True(host.Exec("SIMULATE BSTEP 10"));
			Assert.True(host.Exec("SIMULATE MODE sawtooth"));
			// The stored names differ from the in-memory ones: varyBy is stored as VaryBy,
			// stepBandwidth as Step, and the mode as its int value.
			Properties.Settings persisted = Persisted();
			Assert.Equal(200, persisted.avgBandwidth);
			Assert.Equal(30, persisted.VaryBy);
			Assert.Equal(10, persisted.Step);
			Assert.Equal((int)ConnSimType.SawTooth, persisted.Mode);

			Assert.True(host.Exec("SIMULATE OFF"));
			Assert.Equal((int)ConnSimType.Off, Persisted().Mode);

			// The flag is cleared first, so the assertion sees only what RESET does.
			settings.reset_bw = false;
			Assert.True(host.Exec("SIMULATE RESET"));
			Assert.True(settings.reset_bw);
		}

		[Fact]
		public void OtherLinesAndBadValuesAreRefusedAndChangeNothing()
		{
			frmHost host = LoadHost();

			// A false return lets the host offer the line to its next handler. The cases are: no
			// SIMULATE prefix, a missing value, a non-numeric value, a non-integer value, an
			// unknown mode and an unknown subcommand.
			Assert.False(host.Exec("BANDWIDTH 10"));
			Assert.False(host.Exec("SIMULATE BANDWIDTH"));
			Assert.False(host.Exec("SIMULATE BANDWIDTH fast"));
			Assert.False(host.Exec("SIMULATE VARIANCE 1.5"));
			Assert.False(host.Exec("SIMULATE MODE warp"));
			Assert.False(host.Exec("SIMULATE SPEED 10"));
			// None of these lines changed the values that the constructor set.
			Assert.Equal(80, settings.avgBandwidth);
			Assert.Equal(50, settings.varyBy);
			Assert.Equal(ConnSimType.Off, settings.mode);
			Assert.False(settings.reset_bw);
		}

		[Fact]
		public void FlatShapesEveryRequestAtTheMidpoint()
		{
			frmHost host = LoadHost();
			Assert.True(host.Exec("SIMULATE MODE FLAT"));

			// The request has 1024 request bytes, 10240 response bytes and 100 ms of server time.
			Session s = host.Run("http://example.com/ 200 1024 10240 100");

			Assert.Equal("[PipeSize=80(90ms delay/KB)][Midpoint=80][UpPipeSize=360ms delay/KB]", s["ui-customcolumn"]);
			// The delays are in ms per KB. frmHost multiplies each one by that direction's
			// body-plus-header kilobytes to advance its clock.
			Assert.Equal("90", s["response-trickle-delay"]);
			Assert.Equal("360", s["request-trickle-delay"]);
		}

		[Fact]
		public void TooSmallABandwidthIsNotShaped()
		{
			frmHost host = LoadHost();
			Assert.True(host.Exec("SIMULATE BANDWIDTH 7"));
			Assert.True(host.Exec("SIMULATE MODE FLAT"));

			Session s = host.Run("http://example.com/ 200 1024 10240 100");

			// At 7 kb/s the shaping is refused, but both delays are still written, as "0", rather
			// than left unset.
			Assert.Equal("[PipeSize=0(N/A-too small)][UpPipeSize==0(N/A-too small)]", s["ui-customcolumn"]);
			Assert.Equal("0", s["response-trickle-delay"]);
			Assert.Equal("0", s["request-trickle-delay"]);
		}

		[Fact]
		public void SawToothClimbsByTheStepThenDropsToTheFloor()
		{
			frmHost host = LoadHost();
			Assert.True(host.Exec("SIMULATE BSTEP 20"));
			Assert.True(host.Exec("SIMULATE MODE SAWTOOTH"));

			// With a step of 20 the limit climbs 80, 100, 120. The next step, 140, would pass 80 +
			// 50% = 120, so the limit drops to 80 - 50% = 40 and climbs again to 60.
			Assert.Equal(new[] { 80, 100, 120, 40, 60 }, PipeSizes(host, 5));
		}

		[Fact]
		public void CurveTurnsAtTheVarianceBounds()
		{
			frmHost host = LoadHost();
			Assert.True(host.Exec("SIMULATE VARIANCE 25"));
			Assert.True(host.Exec("SIMULATE BSTEP 10"));
			Assert.True(host.Exec("SIMULATE MODE CURVE"));

			// With 25% variance the bounds are 60 and 100. The limit climbs by 10 to 100, repeats
			// 100 as it turns, descends to 60, repeats 60 and climbs again.
			Assert.Equal(new[] { 80, 90, 100, 100, 90, 80, 70, 60, 60, 70 }, PipeSizes(host, 10));
		}

		[Fact]
		public void RandomStaysWithinTheVariance()
		{
			frmHost host = LoadHost();
			Assert.True(host.Exec("SIMULATE MODE RANDOM"));

			List<int> sizes = PipeSizes(host, 30);

			// The first request gets the midpoint. Later ones fall within 80 ± 50%, with 120
			// itself never reached.
			Assert.Equal(80, sizes[0]);
			Assert.All(sizes, size => Assert.InRange(size, 40, 119));
			Assert.True(sizes.Distinct().Count() > 1);
		}

		[Fact]
		public void OffLeavesRequestsAlone()
		{
			frmHost host = LoadHost();

			Session s = host.Run("http://example.com/ 200 1024 10240 100");

			// With mode Off, nothing at all is written to the session.
			Assert.Null(s["ui-customcolumn"]);
			Assert.Null(s["response-trickle-delay"]);
			Assert.Null(s["request-trickle-delay"]);
			Assert.Equal(200, s.responseCode);
		}

		[Fact]
		public void Simulated404sFailOneRequestInEveryN()
		{
			// The settings are set directly on the shared instance, with no command and no save.
			settings.sim404 = true;
			settings.sim404_when = 3;
			settings.mode = ConnSimType.Flat;
			frmHost host = LoadHost();

			List<Session> sessions = new List<Session>();
			for (int i = 0; i < 7; i++)
				sessions.Add(host.Run("http://example.com/" + i + " 200 500 5000 10"));

			// With one failure in every 3 requests, the 3rd and 6th requests get 404. frmHost
			// never sends a failed session, because it already has a response code.
			Assert.Equal(new[] { 200, 200, 404, 200, 200, 404, 200 }, sessions.Select(s => s.responseCode));
			Assert.Equal("**Simulated 404**", sessions[2]["ui-customcolumn"]);
			// A failed request gets no shaping, and the request after it is shaped as usual.
			Assert.Null(sessions[2]["response-trickle-delay"]);
			Assert.StartsWith("[PipeSize=80(", sessions[3]["ui-customcolumn"]);
		}

		[Fact]
		public void ConfigureOkWritesBackAndSavesTheSettings()
		{
			cfrmOptions opt = new cfrmOptions();
			opt.LoadSettings(settings);
			// Each control can be found by its Name because the designer adds every control
			// straight onto the form.
			Assert.Equal(80m, ((NumericUpDown)opt.Controls["numMidpoint"]).Value);
			Assert.Equal(ConnSimType.Off, ((ComboBox)opt.Controls["cboMode"]).SelectedItem);

			((ComboBox)opt.Controls["cboMode"]).SelectedItem = ConnSimType.Curve;
			((NumericUpDown)opt.Controls["numMidpoint"]).Value = 150;
			((NumericUpDown)opt.Controls["numVariance"]).Value = 20;
			((NumericUpDown)opt.Controls["numStep"]).Value = 7;
			((NumericUpDown)opt.Controls["numDownload"]).Value = 50;
			((CheckBox)opt.Controls["chkSim404"]).Checked = true;
			((NumericUpDown)opt.Controls["numSim404When"]).Value = 4;
			// PerformClick raises Click only on a button that can be selected, and that needs the
			// form to be shown.
			opt.Show();
			((Button)opt.Controls["cmdOK"]).PerformClick();
			opt.Close();

			// reset_bw is set after Save, so it is checked in memory, while the other values are
			// read back from storage.
			Assert.True(settings.reset_bw);
			Properties.Settings persisted = Persisted();
			Assert.Equal((int)ConnSimType.Curve, persisted.Mode);
			Assert.Equal(150, persisted.avgBandwidth);
			Assert.Equal(20, persisted.VaryBy);
			Assert.Equal(7, persisted.Step);
			Assert.Equal(50, persisted.DownloadPerc);
			Assert.True(persisted.sim404);
			Assert.Equal(4, persisted.sim404_when);
		}

		[Fact]
		public void VisualiseChartsTheSelectedSessions()
		{
			frmHost host = LoadHost();
			Assert.True(host.Exec("SIMULATE BSTEP 20"));
			Assert.True(host.Exec("SIMULATE MODE SAWTOOTH"));
			// This request is left unselected. It takes the saw-tooth's first limit, 80, which
			// moves the three charted requests to 100, 120 and 40.
			host.Run("http://example.com/skipped 200 500 5000 10");
			Session[] sessions = {
				host.Run("http://example.com/a 200 8192 20480 100"),
				host.Run("http://example.com/b 200 4096 4096 700"),
				host.Run("http://example.com/c 200 6144 40960 50") };
			ListView list = (ListView)host.Controls["lvSessions"];
			// Rows 1 to 3 are the three sessions above; row 0 is the skipped request.
			for (int i = 1; i < 4; i++)
				list.Items[i].Selected = true;
			cfrmVisualise visualise = new cfrmVisualise();
			GraphPane pane = ((ZedGraphControl)visualise.Controls["chart"]).GraphPane;

			visualise.LoadDataSessions();
			Assert.Equal(new[] { "Midpoint", "Enforced Limit", "Actual" }, pane.CurveList.Select(c => c.Label.Text));
			int[] limits = { 100, 120, 40 };
			for (int i = 0; i < 3; i++)
			{
				Session s = sessions[i];
				// Actual bandwidth is measured from the server getting the request to the last
				// response byte.
				double seconds = (s.Timers.ClientDoneResponse - s.Timers.ServerGotRequest).TotalSeconds;
				Assert.Equal(80, pane.CurveList[0].Points[i].Y);
				Assert.Equal(limits[i], pane.CurveList[1].Points[i].Y);
				// Bytes per second divided by 128 gives kilobits per second (8 bits over 1024);
				// the comparison is to 6 decimal places.
				Assert.Equal((s.responseBodyBytes.Length + s.oResponse.headers.ByteCount()) / seconds / 128, pane.CurveList[2].Points[i].Y, 6);
			}

			// The mode is set directly because the chart reads it at load time. With Off, the
			// chart keeps only the measured curve.
			settings.mode = ConnSimType.Off;
			visualise.LoadDataSessions();
			Assert.Equal(new[] { "Actual" }, pane.CurveList.Select(c => c.Label.Text));

			visualise.LoadDataThroughput(false);
			// With false, the chart shows responses, from server receipt to the end of the
			// response.
			AssertBarsPerSession(pane, sessions, sessions[0].Timers.ServerGotRequest, sessions[2].Timers.ClientDoneResponse, s => s.Timers.ServerGotRequest, s => s.Timers.ClientDoneResponse);

			visualise.LoadDataThroughput(true);
			// With true, the chart shows requests, from the client's start to server receipt;
			// frmHost gives ClientBeginRequest and FiddlerBeginRequest the same instant.
			AssertBarsPerSession(pane, sessions, sessions[0].Timers.FiddlerBeginRequest, sessions[2].Timers.ServerGotRequest, s => s.Timers.ClientBeginRequest, s => s.Timers.ServerGotRequest);

			// With nothing selected, the request chart warns, as the other modes do.
			foreach (ListViewItem item in list.Items)
				item.Selected = false;
			ToolStrip tools = (ToolStrip)visualise.Controls["toolStrip1"];
			((ToolStripComboBox)tools.Items["cboMode"]).SelectedIndex = 2;
			string warning = null;
			// The warning is a modal box that would block PerformClick. This UI-thread timer runs
			// inside the box's message loop, records the box's title and closes it. If no box
			// appears, warning stays null.
			Timer closer = new Timer { Interval = 100 };
			closer.Tick += (sender, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text.StartsWith("Generate"));
				if (box != null)
				{
					warning = box.Text;
					box.Close();
				}
			};
			closer.Start();
			visualise.Show();
			tools.Items["cmdGenerate"].PerformClick();
			closer.Stop();
			Assert.Equal("Generate Request Chart", warning);
		}

		/// <summary>
		/// One bar series a session, in selection order, with a bucket for each second of the
		/// span, and bandwidth only in the seconds that the session's own time falls in.
		/// </summary>
		private static void AssertBarsPerSession(GraphPane pane, Session[] sessions, DateTime start, DateTime end, Func<Session, DateTime> begins, Func<Session, DateTime> ends)
		{
			Assert.Equal(sessions.Select(s => s.url), pane.CurveList.Select(c => c.Label.Text));
			// For example, a span of 2.3 s gives 1 + 3 = 4 buckets, numbered 0 to 3.
			int buckets = 1 + (int)Math.Ceiling((end - start).TotalSeconds);
			for (int i = 0; i < sessions.Length; i++)
			{
				CurveItem bar = pane.CurveList[i];
				// Times are counted in whole seconds since the start, truncated, so 1.7 s falls in
				// bucket 1.
				int first = (int)(begins(sessions[i]) - start).TotalSeconds;
				int last = (int)(ends(sessions[i]) - start).TotalSeconds;
				Assert.Equal(buckets, bar.Points.Count);
				for (int y = 0; y < buckets; y++)
					if (y < first || y > last)
						Assert.Equal(0, bar.Points[y].Y);
				// At least one bucket within the session's own seconds must carry bandwidth.
				Assert.Contains(Enumerable.Range(first, last - first + 1), y => bar.Points[y].Y > 0);
			}
		}
	}
}
