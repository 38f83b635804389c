/*
 * Charts the sessions currently selected in Fiddler with ZedGraph, either as a per-request
 * bandwidth profile or as per-second throughput bars. The Generate button reads the combo index
 * and calls LoadDataSessions or LoadDataThroughput, and each of them clears the pane and rebuilds
 * it from the live selection. Each loader sets iChartMode, which the tooltip and double-click
 * handlers read to turn a hovered or clicked point back into an index into the selection. Those
 * handlers fetch the selection again, so they assume it still matches the chart that was drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using Fiddler;


namespace selreZa.fiddler.connectionsimulator
{
	/// <summary>
	/// Summary description for Visualise.

	/// </summary>
	public class cfrmVisualise : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.

		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Controls
        /// <summary>
        /// Each loader clears and redraws this control's GraphPane, and its point-value and
        /// double-click events route back into this form.
        /// </summary>
        private ZedGraph.ZedGraphControl chart;
        private System.Windows.Forms.Label label1;
        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripLabel1;
        /// <summary>
        /// Its selected index (0 session profile, 1 response bandwidth, 2 request bandwidth) picks
        /// the loader in cmdGenerate_Click.
        /// </summary>
        private ToolStripComboBox cboMode;
        private ToolStripButton cmdGenerate;

		#endregion


		#region class defintion
		public cfrmVisualise()
		{
			//
			// Required for Windows Form Designer support

			//
			InitializeComponent();

		}

		/// <summary>
		/// Stays -1 until a chart is generated, so tooltips return empty text before then;
		/// LoadDataThroughput sets 1 for both of its variants.
		/// </summary>
		private int iChartMode = -1; // 0 = Session, 1 = Throughput Bytes;  2 = Throughput Requests

		/// <summary>
		/// Only its mode is read here, to title the session chart and decide whether the limit
		/// curves are drawn.
		/// </summary>
		private Settings settings = Settings.Instance;

		#region Sessions
		/// <summary>
		/// Plots one point per selected session, with x being its 1-based position, so a point's
		/// index equals the session index used by the tooltip and details lookups.
		/// </summary>
		public void	LoadDataSessions()
		{
			iChartMode = 0;

			Session[] oSelSessions = Fiddler.FiddlerApplication.UI.GetSelectedSessions();
			double[] dReqMidpoint  = new double[1]{0};   // Midpoint Bulk Limit
			double[] dReqBulkLimit = new double[1]{0};   // Bandwidth Limit Enforced
			double[] dReqActual    = new double[1]{0};   // Actual Bandwidth Used
			double[] dReqX         = new double[1]{0};   // Counter
			string[] sMatchText    = new string[1]{""};// Label Text

			int iSessions = oSelSessions.Length;

			// Parallel arrays with one slot per selected session, filled in the loop below.
			dReqMidpoint = new double[iSessions];
			dReqBulkLimit = new double[iSessions];
			dReqActual = new double[iSessions];
			dReqX = new double[iSessions];
			sMatchText = new string[iSessions];

			GraphPane gPane = chart.GraphPane;

			for (int x=0; x < iSessions; x ++)
			{
				// get bandwidth (response size) / time taken
				Session oS = oSelSessions[x];

				sMatchText[x] = oSelSessions[x].url;
				dReqX[x] = x + 1;


				// Counts response body plus response header bytes; request bytes play no part in
				// this chart.
				double dBytes = (double)oS.responseBodyBytes.Length + (double)oS.oResponse.headers.ByteCount() ;
				
				// Convert Response/Request time to seconds, and then accomodate for fast responses
				TimeSpan ts = oS.Timers.ClientDoneResponse - oS.Timers.ServerGotRequest;
				double dSec = ts.TotalSeconds;
				// Clamping to one millisecond keeps the division finite when the timers are equal
				// or reversed.
				if ( dSec < 0.001)
					dSec=0.001;
				
				// Bytes times 8 over 1024 equals bytes over 128; for example 64,000 bytes over 2
				// seconds gives 64000 / 2 / 128 = 250 kilobits per second.
				dReqActual[x] = (dBytes / dSec / 128); // 8 bits /1024





				// A session without the custom column plots zero for both limit curves.
				string custCol = oS["ui-customcolumn"];
				if (custCol != null)    // If the "CustomColumn" has a value, use that value
				{
					// likely to be [PipeSize=12000b][Midpoint=11616]
					// which has been set by selreZa.fiddler.connectionsmulator
					// which we need to extract the values from

					int iPos = custCol.IndexOf("[PipeSize=");
					if (iPos > -1)
					{
						// Skips the 10 characters of the [PipeSize= marker; the number runs up to
						// the next '(' after it, and if none follows Substring gets a negative
						// length and throws, which cmdGenerate_Click turns into a warning box.
						iPos += 10;
						int iEndPos = custCol.IndexOf("(", iPos);

						dReqBulkLimit[x] = Convert.ToDouble(custCol.Substring(iPos,iEndPos-iPos ));
					}
					else
					{
						dReqBulkLimit[x] = 0; 
					}

					iPos = custCol.IndexOf("[Midpoint=");
					if (iPos > -1)
					{
						// Same 10-character skip for [Midpoint=, with the value ending at the next
						// ']'.
						iPos += 10;
						int iEndPos = custCol.IndexOf("]", iPos);

						dReqMidpoint[x] = Convert.ToDouble(custCol.Substring(iPos,iEndPos-iPos));
					}
					else
					{
						dReqMidpoint[x] = 0; 
					}
				}
				else
				{
					dReqBulkLimit[x] = 0;
					dReqMidpoint[x] = 0;
				}



			}

			// Clearing first makes each Generate replace the previous chart instead of adding to
			// it.
			gPane.CurveList.Clear();

			gPane.Title.Text = "Connection Profile (KbpS) - Mode : " + settings.mode;

			gPane.XAxis.Title.Text = "Request";
			gPane.YAxis.Title.Text = "KiloBits/Sec";

			gPane.Chart.Fill = new Fill(Color.FromArgb(255, 255, 245), Color.FromArgb(255, 255, 190), 90F);

			// When the mode is Off, the midpoint and limit curves are left out and only Actual is
			// drawn.
			if (settings.mode != ConnSimType.Off)
			{
				LineItem curveReqMidpoint  = gPane.AddCurve("Midpoint", dReqX, dReqMidpoint,  Color.Blue);
				curveReqMidpoint.Symbol.IsVisible = false;  

				LineItem curveReqBulkLimit = gPane.AddCurve("Enforced Limit", dReqX, dReqBulkLimit, Color.Green);
				curveReqBulkLimit.Symbol.IsVisible = false;  
			}

			LineItem curveReqActual  = gPane.AddCurve("Actual", dReqX, dReqActual,  Color.Red);
			curveReqActual.Symbol.IsVisible = false;  

			// Turns on hover tooltips, whose text comes from chart_PointValueEvent.
			chart.IsShowPointValues = true;

			gPane.LineType = LineType.Normal;

			// Points sit at their numeric request number, unlike the text-labelled time axis of
			// the throughput chart.
			gPane.XAxis.Type = AxisType.Linear;


			gPane.Legend.IsVisible = true;

			gPane.Fill = new Fill(Color.WhiteSmoke, Color.Lavender, 0.0F);

			// Recomputes both axis ranges from the new curves before the redraw.
			using (Graphics g = chart.CreateGraphics())
			{
				chart.GraphPane.XAxis.ResetAutoScale(gPane, g);
				chart.GraphPane.YAxis.ResetAutoScale(gPane, g);
			}

			chart.Refresh();
		
		}
		#endregion

		/// <summary>
		/// Response-bandwidth variant, the same as passing false.
		/// </summary>
		public void	LoadDataThroughput()
		{
			LoadDataThroughput(false);
		}

		/// <summary>
		/// Receives the trace strings built below; its empty body gives them no output.
		/// </summary>
		private void Debug(string message)
		{
		}

		#region Load Throughput/RequestRate
		/// <summary>
		/// Builds a time axis of whole seconds spanning the selection, spreads each session's bytes
		/// evenly over the seconds it was active, and draws one bar series per session; bRequests
		/// switches to request bytes and request-side timers.
		/// </summary>
		public void	LoadDataThroughput(bool bRequests)
		{
			iChartMode = 1;

			// An empty selection makes the [0] reads below throw, which cmdGenerate_Click reports
			// as a warning.
			Session[] oSelSessions = Fiddler.FiddlerApplication.UI.GetSelectedSessions();
			// Fifteen bar colours used in turn; the sixteenth session gets the first colour again.
			Color[] aColors = new Color[15] {   Color.DarkRed, Color.Red, Color.LightSalmon,
										  Color.DarkBlue, Color.Blue, Color.LightBlue,
										  Color.DarkGreen, Color.Green, Color.LightGreen,
										  Color.DarkOrange, Color.Orange, Color.SandyBrown,
										  Color.DarkOrchid, Color.Purple, Color.Magenta
										};

			DateTime startTime, endTime;

			// because used in timelines do a find min,max of first/last session

			if (bRequests)
			{
				// Seeds the window from the first session; the loop starting at index 1 widens it.
				startTime = oSelSessions[0].Timers.FiddlerBeginRequest;
				endTime = oSelSessions[0].Timers.ServerBeginResponse;
			}
			else
			{
				startTime =  oSelSessions[0].Timers.ServerGotRequest;
				endTime =  oSelSessions[0].Timers.ClientDoneResponse;
			}


			int iSessions = oSelSessions.Length;


			for (int x=1; x < iSessions; x ++)
			{
				if (bRequests)
				{

					// A running start earlier than the fixed cutoff is treated as an unset timer
					// and replaced.
					if (oSelSessions[x].Timers.FiddlerBeginRequest < startTime || startTime < new DateTime(2000,1,1)) 
						startTime = oSelSessions[x].Timers.FiddlerBeginRequest;

					if (oSelSessions[x].Timers.ServerGotRequest > endTime) 
						endTime = oSelSessions[x].Timers.ServerGotRequest;

				}
				else
				{
					// A session whose ServerGotRequest is below the cutoff cannot pull the start
					// earlier, unless the running start is itself unset.
					if ((oSelSessions[x].Timers.ServerGotRequest < startTime && oSelSessions[x].Timers.ServerGotRequest > new DateTime(2000,1,1)) || startTime < new DateTime(2000,1,1) )
						startTime = oSelSessions[x].Timers.ServerGotRequest;

					if (oSelSessions[x].Timers.ClientDoneResponse > endTime) 
						endTime = oSelSessions[x].Timers.ClientDoneResponse;
				}

				Debug(x + ":: Got session start and finish. S:" + startTime.ToString("T") + "; E: " + endTime.ToString("T") ); 
			}

			// Swapping keeps the span non-negative if the timers come out reversed.
			if (startTime > endTime)
			{
				DateTime swap = startTime;
				startTime = endTime;
				endTime = swap;
			}
			


			Debug("Got session start and finish. S:" + startTime.ToString("T") + "; E: " + endTime.ToString("T") ); 
			TimeSpan diff = endTime - startTime;
			Debug("Got Diff: " + diff.TotalSeconds); 

			// Rounds the span up to whole seconds and adds one bucket for the final partial
			// second: a 2.3 second span gives 3 + 1 = 4 buckets, labelled start+0 to start+3 s. A
			// span too large for Int32 converts to 0, leaving one bucket.
			int iTotalSeconds =1+SafeConvertToInt32(Math.Ceiling(diff.TotalSeconds));

			double[] dTimeX = new double[iTotalSeconds];
			string[] dTimeLabel = new string[iTotalSeconds];



			double[][] sessionArray;

			// One row of per-second kilobit values per session, all starting at zero.
			sessionArray = new double[iSessions][];

			for (int x=0; x<iSessions; x ++)
			{
				sessionArray[x] = new double[iTotalSeconds];

				for (int y = 0; y < iTotalSeconds; y++)
				{
					sessionArray[x][y] = 0;
				}
			}

			for (int i=0; i < iTotalSeconds; i ++)
			{
				
				dTimeX[i] = i;
				// Each label is the clock time of its bucket in long-time format, one second after
				// the previous one.
				dTimeLabel[i] = startTime.AddSeconds(i).ToString("T");

			}

			Debug("Initalise Arrays");
			Debug("Num Items:" + iSessions);
		

			#region Calculate Details
			// loop through all selected sessions

			GraphPane gPane = chart.GraphPane;

			for (int x=0; x < iSessions; x ++)
			{
				DateTime pStartTime, pEndTime;
				int pStart = -1, pEnd = -1;
				int pMS = 0;

				if (bRequests)
				{
					// Request bars run from when the client began sending until the server got the
					// request.
					pStartTime = oSelSessions[x].Timers.ClientBeginRequest;
					pEndTime = oSelSessions[x].Timers.ServerGotRequest;
				}
				else if (oSelSessions[x].Timers.ServerGotRequest < startTime) 
				{
					// A response whose request arrived before the window start is timed from
					// ClientBeginResponse instead.
					pStartTime = oSelSessions[x].Timers.ClientBeginResponse;
					pEndTime = oSelSessions[x].Timers.ClientDoneResponse;
				}
				else
				{
					pStartTime = oSelSessions[x].Timers.ServerGotRequest;
					pEndTime = oSelSessions[x].Timers.ClientDoneResponse;
				}

				// Bucket indexes relative to the window start; values outside 0..iTotalSeconds-1
				// are skipped in the loop below.
				pStart = SafeConvertToInt32( Math.Floor(( pStartTime - startTime).TotalSeconds));
				pEnd = SafeConvertToInt32( Math.Floor((pEndTime - startTime).TotalSeconds));

				if (pStart > pEnd)
				{
					int swap = pStart;
					pStart = pEnd;
					pEnd = swap;
				}

				// Whole-millisecond duration, forced to at least 1 so the rate division stays
				// finite.
				pMS = Math.Abs(SafeConvertToInt32(  Math.Ceiling((pEndTime - pStartTime).TotalMilliseconds)));

				if (pMS < 1)
					pMS = 1;


				Debug("pStart:" + pStart + "; pEnd:" + pEnd);

				double dAvgBandwidth = 0;

				Debug("pMS:" + pMS.ToString());

				// Bytes per millisecond, using the body plus header bytes of the request or of the
				// response.
				if (bRequests)
					dAvgBandwidth = ((double)(oSelSessions[x].requestBodyBytes.Length + oSelSessions[x].oRequest.headers.ByteCount())/ pMS );
				else
					dAvgBandwidth = ((double)(oSelSessions[x].responseBodyBytes.Length + oSelSessions[x].oResponse.headers.ByteCount())/ pMS );

				Debug("dAvgBW:" + dAvgBandwidth);  // VALID
				// Times 8 gives bits per millisecond, so multiplying by 1000 below gives the bits
				// for a full second.
				dAvgBandwidth = dAvgBandwidth * 8; // works well when ms=1.


				for (int y=pStart; y < pEnd+1; y++)
				{
					if (y > -1 && y < iTotalSeconds)
					{

						// A middle second gets the whole second's bits: 8,000 bytes over 4000 ms
						// is 2 bytes/ms, 16 bits/ms, 16,000 bits, stored as 16000 / 1024 = 15.
						int iBits = SafeConvertToInt32(Math.Ceiling(dAvgBandwidth * 1000 ));

						// The first second is partial, so it gets only the milliseconds left in
						// it, or just the session's own duration if it ends inside that second.
						if (y == pStart && pStartTime.Millisecond > 0)
						{
							if (pEndTime > pStartTime.AddMilliseconds(999-pStartTime.Millisecond))  // If message takes over a second - use full (which may not be captured)
								iBits = SafeConvertToInt32(Math.Ceiling(dAvgBandwidth * (1000 - pStartTime.Millisecond))); 
							else
								iBits = SafeConvertToInt32(Math.Ceiling(dAvgBandwidth * (pEndTime - pStartTime).Milliseconds)); 
						}

						// The last second gets bits for its elapsed milliseconds, and this
						// overrides the first-second value when the session starts and ends in the
						// same bucket.
						if (y == pEnd)
							iBits = SafeConvertToInt32(Math.Ceiling (dAvgBandwidth * pEndTime.Millisecond)); 

						Debug("Added.");

						// Integer division truncates, so fewer than 1024 bits in a second plots as
						// 0.
						sessionArray[x][y] = (iBits/ 1024);
					}
				}
			}

			#endregion
			Debug("Genarted Data");


			#region Render Chart

			gPane.CurveList.Clear();
			if (bRequests)
				gPane.Title.Text = "Estimates Throughput (KbpS) - Requests";
			else
				gPane.Title.Text = "Estimates Throughput (KbpS) - Responses";

			gPane.XAxis.Title.Text = "Time" ;
			gPane.YAxis.Title.Text = "KiloBits/Sec";

			gPane.Chart.Fill = new Fill(Color.FromArgb(255, 255, 245), Color.FromArgb(255, 255, 190), 90F);

			int colStep=0;


			for (int x=0; x < iSessions; x ++)
			{    
				// Series are added in selection order after the clear, so a curve's position in
				// CurveList is its session index, which the tooltip and double-click handlers rely
				// on.
				gPane.AddBar(oSelSessions[x].url, dTimeX,  sessionArray[x], aColors[colStep]);
				colStep ++;
				if (colStep == aColors.Length)
					colStep = 0;


			}
			chart.IsShowPointValues = true;

			gPane.Legend.IsVisible = false;

			// Overlays each second's bars instead of placing them side by side.
			gPane.BarSettings.Type = BarType.SortedOverlay ;


			// A text axis shows each bucket's clock-time label from dTimeLabel instead of its
			// number.
			gPane.XAxis.Type = AxisType.Text;

			gPane.XAxis.Scale.TextLabels = dTimeLabel;

			gPane.Fill = new Fill(Color.WhiteSmoke, Color.Lavender, 0.0F);

			using (Graphics g = chart.CreateGraphics())
			{
				chart.GraphPane.XAxis.ResetAutoScale(gPane, g);
				chart.GraphPane.YAxis.ResetAutoScale(gPane, g);
			}

			chart.Refresh();

			#endregion

		
		}
		
		#endregion

		#region SafeConvert
		/// <summary>
		/// These overloads return 0 instead of throwing when the value is outside the Int32 range
		/// or NaN; Convert.ToInt32 rounds to the nearest integer, with halves going to even.
		/// </summary>
		private int SafeConvertToInt32(float fl)
		{
			try
			{
				return Convert.ToInt32(fl);
			}
			catch
			{
				return 0;
			}
		}
		private int SafeConvertToInt32(Decimal fl)
		{
			try
			{
				return Convert.ToInt32(fl);
			}
			catch
			{
				return 0;
			}
		}
		private int SafeConvertToInt32(double fl)
		{
			try
			{
				return Convert.ToInt32(fl);
			}
			catch
			{
				return 0;
			}
		}
		#endregion


        /// <summary>
        /// On the session chart a point's index is its session index, so it goes straight to
        /// GetTooltip.
        /// </summary>
        private string getSessiontooltip(ZedGraphControl sender, ZedGraph.GraphPane pane, ZedGraph.CurveItem curve, int iPt)
        {
            return GetTooltip(iPt);
        }
        private string getThroughputtooltip(ZedGraphControl sender, ZedGraph.GraphPane pane, ZedGraph.CurveItem curve, int iPt)
        {

            // find curve id;
            int curveId = -1;
            // On the throughput chart each session is one curve, so the curve's position is the
            // session index and iPt, the second, is not used.
            for (int x = 0; x < pane.CurveList.Count; x++)
            {
                if (pane.CurveList[x] == curve)
                    curveId = x;
            }

            return GetTooltip(curveId);

        }

        /// <summary>
        /// Fetches the selection again and formats the URL with the same kbps estimate as
        /// LoadDataSessions; an index past the current selection throws.
        /// </summary>
        private string GetTooltip(int session)
        {
            Session[] sessions = Fiddler.FiddlerApplication.UI.GetSelectedSessions();

            String s = "";

            // get bandwidth (response size) / time taken
            Session oS = sessions[session];

            double dBytes = (double)oS.responseBodyBytes.Length + (double)oS.oResponse.headers.ByteCount();

            // Convert Response/Request time to seconds, and then accomodate for fast responses
            TimeSpan ts = oS.Timers.ClientDoneResponse - oS.Timers.ServerGotRequest;
            double dSec = ts.TotalSeconds;
            if (dSec < 0.001)
                dSec = 0.001;

            double bandwidth = (dBytes / dSec / 128); // 8 bits /1024

            s += oS.url + " [" + bandwidth.ToString("0.0") + "kbps]";
            

            return s;

        }

        /// <summary>
        /// Fills a 19-slot array for frmDetails, of which only slots 0, 2, 3, 4 and 6 get text and
        /// the rest stay empty.
        /// </summary>
        private string[] GetDetails(int session)
        {
            Session[] sessions = Fiddler.FiddlerApplication.UI.GetSelectedSessions();
            String[] details = new String[19];
            for (int i = 0; i < details.Length; i++)
                details[i] = "";
            const int DETAILS_URI = 0;
            const int DETAILS_SIZE = 2;
            const int DETAILS_LONG = 3;
            const int DETAILS_BW = 4;
            const int DETAILS_STATUS = 6;

            // get bandwidth (response size) / time taken
            Session oS = sessions[session];

            double dBytes = (double)oS.responseBodyBytes.Length + (double)oS.oResponse.headers.ByteCount();

            // Convert Response/Request time to seconds, and then accomodate for fast responses
            TimeSpan ts = oS.Timers.ClientDoneResponse - oS.Timers.ServerGotRequest;
            double dSec = ts.TotalSeconds;
            if (dSec < 0.001)
                dSec = 0.001;

            double bandwidth = (dBytes / dSec / 128); // 8 bits /1024

            details[DETAILS_URI] = oS.url;
            // The 0,000 format pads to at least four digits, so 512 bytes shows as 0,512.
            details[DETAILS_SIZE] = "Size: " + dBytes.ToString("0,000") + " bytes.";
            details[DETAILS_LONG] = "Time: " + dSec.ToString("0.000") + " seconds.";
            details[DETAILS_BW] = "Est. BW Used: " + bandwidth.ToString("0.0") + "kbps.";

            // Order matters: codes above 399 are caught before the 304 and other 3xx checks, and
            // anything below 200, including 0, falls to the last branch.
            if (oS.responseCode > 399)  // Error
                details[DETAILS_STATUS] = "**Error " + oS.responseCode + "**";
            else if (oS.responseCode == 304)  // From Cache
                details[DETAILS_STATUS] = "**From Cache**";
            else if (oS.responseCode > 299)  // Redirected
                details[DETAILS_STATUS] += "**Redirected " + oS.responseCode + "**";
            else if (oS.responseCode == 200)  // From Server
                details[DETAILS_STATUS] = "**From Server**";
            else if (oS.responseCode > 199)  // Partial Success
                details[DETAILS_STATUS] = "**Partial Success " + oS.responseCode + "**";
            else // No Content or Resume Content
                details[DETAILS_STATUS] = "**No Content " + oS.responseCode + "**";

            return details;
        }
        #endregion





		/* Overload this method to supply the text that is displayed for each data
		 * point value
		 */
		private string chart_PointValueEvent( ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt )
		{
            // Dispatches on the mode left by the last loader, which decides how a point maps back
            // to a session.
            if (iChartMode == 0)
                return getSessiontooltip(sender, pane, curve, iPt);
            else if (iChartMode == 1 || iChartMode == 2)
                return getThroughputtooltip(sender, pane, curve, iPt);
            else
                return "";
	
		}


        /// <summary>
        /// Each mode catches errors and shows a warning.
        /// </summary>
        private void cmdGenerate_Click(object sender, EventArgs e)
        {
            // At most one of the three ifs matches, and with no item chosen (index -1) nothing is
            // drawn.
            if (cboMode.SelectedIndex == 0)
            {
                // Any exception from a loader, such as a bad custom-column value or an empty
                // selection, becomes a warning box instead of escaping the click handler.
                try
                {
                    LoadDataSessions();
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "The chart could not be generated. A selected sesison may have invalid data."
                        , "Generate Session Chart", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

                }
            }
            if (cboMode.SelectedIndex == 1)
            {
                try
                {
                    LoadDataThroughput(false);  // DataSizeChart
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "The chart could not be generated. A selected sesison may have invalid data."
                        , "Generate Throughput Chart", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

                }
            }
            if (cboMode.SelectedIndex == 2)
            {
                try
                {
                    LoadDataThroughput(true); //RequestRatChart
                }
                catch (Exception)
                {
                    MessageBox.Show(this, "The chart could not be generated. A selected sesison may have invalid data."
                        , "Generate Request Chart", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

                }
            }

        }

		/// <summary>
		/// Maps the nearest point to a session index the same way the tooltips do and shows its
		/// details in a modal frmDetails.
		/// </summary>
		private bool chart_DoubleClickEvent(ZedGraphControl sender, MouseEventArgs e)
		{
			PointF point = new PointF(e.X, e.Y);
			CurveItem ci;
			int index;

            chart.GraphPane.FindNearestPoint(point, out ci, out index);

            // ci is null when no point is near the click, and then nothing is shown.
            if (ci != null)
            {
                int curveId = -1;
                if (iChartMode == 1 || iChartMode == 2)
                {
                    // find curve id;
                    for (int x = 0; x < chart.GraphPane.CurveList.Count; x++)
                    {
                        if (chart.GraphPane.CurveList[x] == ci)
                            curveId = x;
                    }

                }
                else
                {
                    curveId = index;
                }
                frmDetails cfrmD = new frmDetails();

                cfrmD.setData("File Data", this.GetDetails(curveId));
                cfrmD.ShowDialog(this);
                // A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
                // disposed here.
                cfrmD.Dispose();
            }

            // Returning false leaves ZedGraph to carry on with its own double-click handling.
            return false;
		}
		#region Windows Form Designer generated code
		/// <summary>

		/// Clean up any resources being used.

		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>

		/// Required method for Designer support - do not modify

		/// the contents of this method with the code editor.

		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(cfrmVisualise));
            this.chart = new ZedGraph.ZedGraphControl();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.cboMode = new System.Windows.Forms.ToolStripComboBox();
            this.cmdGenerate = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chart
            // 
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart.EditButtons = System.Windows.Forms.MouseButtons.Left;
            this.chart.EditModifierKeys = System.Windows.Forms.Keys.None;
            this.chart.Location = new System.Drawing.Point(0, 25);
            this.chart.Name = "chart";
            this.chart.ScrollGrace = 0D;
            this.chart.ScrollMaxX = 0D;
            this.chart.ScrollMaxY = 0D;
            this.chart.ScrollMaxY2 = 0D;
            this.chart.ScrollMinX = 0D;
            this.chart.ScrollMinY = 0D;
            this.chart.ScrollMinY2 = 0D;
            this.chart.Size = new System.Drawing.Size(783, 265);
            this.chart.TabIndex = 0;
            this.chart.PointValueEvent += new ZedGraph.ZedGraphControl.PointValueHandler(this.chart_PointValueEvent);
            this.chart.DoubleClickEvent += new ZedGraph.ZedGraphControl.ZedMouseEventHandler(this.chart_DoubleClickEvent);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.MistyRose;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(0, 290);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(783, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Note:  The above chart is an estimate of bandwidth usage and may not be accurate.  It is used to illlustrate the affects of bandwidth constraints. Double click a data item to view its status.";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.cboMode,
            this.cmdGenerate});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(783, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(102, 22);
            this.toolStripLabel1.Text = "Select Chart Type:";
            // 
            // cboMode
            // 
            this.cboMode.BackColor = System.Drawing.SystemColors.Info;
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.Items.AddRange(new object[] {
            "Individual Connection Profile",
            "Bandwidth Profile - Response",
            "Bandwidth Profile - Request"});
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(250, 25);
            // 
            // cmdGenerate
            // 
            this.cmdGenerate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.cmdGenerate.Image = ((System.Drawing.Image)(resources.GetObject("cmdGenerate.Image")));
            this.cmdGenerate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.cmdGenerate.Name = "cmdGenerate";
            this.cmdGenerate.Size = new System.Drawing.Size(67, 22);
            this.cmdGenerate.Text = "Generate...";
            this.cmdGenerate.Click += new System.EventHandler(this.cmdGenerate_Click);
            // 
            // cfrmVisualise
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(783, 310);
            this.Controls.Add(this.chart);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "cfrmVisualise";
            this.Text = "Visualise Bandwidth Performance";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    }
}
