namespace selreZa.fiddler.connectionsimulator
{
	using System;

	using Fiddler;

	/// <summary>
	/// Shapes each request through Fiddler's trickle-delay session flags and can fail one request
	/// in every N with a 404.
	/// </summary>
	public class ConnSimulator : IAutoTamper
	{
		/// <summary>
		/// The current bandwidth setting
		/// </summary>
		int currBandwidth;
		Random NumGen = new Random();
		/// <summary>
		/// Curve flipper
		/// </summary>
		bool curveDirUp_BW = true;

		/// <summary>
		/// Update settings
		/// </summary>
		private Settings settings = Settings.Instance;

		/// <summary>
		/// Starts at the midpoint; Curve and SawTooth then step from there.
		/// </summary>
		public ConnSimulator()
		{
			this.currBandwidth = this.settings.avgBandwidth;
		}

		/// <summary>
		/// Called when the plugin is being loaded
		/// </summary>
		public void OnLoad()
		{ }

		/// <summary>
		/// Called when the plugin is being closed by Fiddler
		/// </summary>
		public void OnBeforeUnload()
		{ }

		/// <summary>
		/// A count of the number of requests so far
		/// </summary>
		int iReqCntr404 = 0;
		/// <summary>
		/// Keeps track of the number of requests to sim404
		/// </summary>
		int tmp404Level = -1;

		/// <summary>
		/// Runs for every request. The 404 check comes first, so a failed request never advances
		/// the bandwidth pattern.
		/// </summary>
		public void AutoTamperRequestBefore(Session oSession)
		{
			// -1 means the threshold has not been chosen yet. It is picked on the first request
			// and again after each simulated 404.
			if (this.tmp404Level == -1)
			{
				this.tmp404Level = settings.sim404_when;
				if (settings.sim404_when == 0)
				{
					Random random = new Random();
					// A sim404_when of 0 picks a threshold from 0 to 19 per cycle. With 0 or 1,
					// the next request is always failed.
					this.tmp404Level = random.Next(0, 20);
				}
			}

			iReqCntr404++;
			// The counter is incremented first, so with a threshold of 3 the 3rd request after the
			// last 404 fails.
			if (settings.sim404 && ((iReqCntr404 + 1) > this.tmp404Level))
			{
				this.tmp404Level = settings.sim404_when;
				if (settings.sim404_when == 0)
				{
					Random random = new Random();
					this.tmp404Level = random.Next(0, 20);
				}

				iReqCntr404 = 0;

				oSession.oRequest.FailSession(404, "Blocked", "Connection simulator blocked content and simulated a 404 error.");
				oSession["ui-customcolumn"] = oSession["ui-customcolumn"] + "**Simulated 404**";
			}
			else
			{
				if(settings.mode == ConnSimType.Off) 
				{ 
					// no need for further work if switched off 
					return;
				}

				if (settings.reset_bw)
				{
					currBandwidth = settings.avgBandwidth;
				}
				settings.reset_bw = false; // reset flag once action taken
				// set to Avg and wait until the curves are produced 
				if (currBandwidth/8 > 0 && currBandwidth/8 < 1000)
				{
					// Delay per KB in ms. For example, 80 kb/s gives 80/7=11 and 1000/11=90 ms.
					int delayPerKB = (1000 / (currBandwidth/7));

					// At DownloadPerc 25 the upload delay is four times the download delay, for
					// example 90 gives 360 ms.
					int UpPipeSize = (int)(delayPerKB * (100.0/settings.DownloadPerc) );

					oSession["response-trickle-delay"] = ("" + delayPerKB); // uses the Fiddler "HACK"!
					oSession["request-trickle-delay"] = ("" + UpPipeSize); // uses the Fiddler "HACK"!
					oSession["ui-customcolumn"] = oSession["ui-customcolumn"] + "[PipeSize="+ currBandwidth + "(" + oSession["response-trickle-delay"]  + "ms delay/KB)][Midpoint=" + settings.avgBandwidth + "][UpPipeSize=" + oSession["request-trickle-delay"] +"ms delay/KB]";
				}
				else
				{
					// too small so set it to nothing
					oSession["response-trickle-delay"] = ("0"); // uses the Fiddler "HACK"!
					oSession["ui-customcolumn"] = oSession["ui-customcolumn"] + "[PipeSize=0(N/A-too small)][UpPipeSize==0(N/A-too small)]";
					
					oSession["request-trickle-delay"] =("0"); // uses the Fiddler "HACK"!
				}


				// The shaping above uses the value from the previous request, and the modes below
				// set the value for the next one.
				if (settings.mode == ConnSimType.Random)
				{
					double direction;
					int offset;
					double _tempPipe;
				
					// Next's upper bound is exclusive, so the offset runs from -varyBy to
					// varyBy-1. With 50 and an average of 80, that gives 40 to 119 kb/s.
					offset = NumGen.Next(0, settings.varyBy * 2) - (settings.varyBy); // -50% to + 50%  
					_tempPipe = Convert.ToDouble(offset) / 100.0 ;  // -0.5 to +0.5
				
					if (offset < 0)
						direction = 1 + _tempPipe; // between 0.5 and 1
					else
						direction = 1 + _tempPipe; // between 1 and 1.5

					currBandwidth = Convert.ToInt32(settings.avgBandwidth * direction); // kb/s
				} 
			
				if (settings.mode == ConnSimType.Flat) // Just use the average for all requests
				{
					currBandwidth = settings.avgBandwidth;
				} 
				
				if (settings.mode == ConnSimType.SawTooth)
				{
					double bandwidthperc = Convert.ToDouble(settings.varyBy) / 100.0;

					currBandwidth = currBandwidth + settings.stepBandwidth;
				
					// Climbs by step, then drops to the floor. For example, avg 80 with 50% rises
					// to 120 and then falls back to 40.
					if (currBandwidth > Math.Floor(settings.avgBandwidth * (1.0 + bandwidthperc)))
					{
						currBandwidth = Convert.ToInt32(Math.Floor(settings.avgBandwidth * (1.0 - bandwidthperc)));
					}
				} 
			
				if (settings.mode == ConnSimType.Curve)
				{
					double bandwidthperc;

					bandwidthperc = Convert.ToDouble(settings.varyBy) / 100.0;

					if (curveDirUp_BW)
					{
						currBandwidth = currBandwidth + settings.stepBandwidth;
			
						// Undoes the overshoot and reverses, so the value stays within
						// floor(avg*(1±varyBy/100)).
						if (currBandwidth > Math.Floor(settings.avgBandwidth * (1.0 + bandwidthperc)))
						{
							currBandwidth = currBandwidth - settings.stepBandwidth;
							curveDirUp_BW = false;
						}
					}
					else
					{
						currBandwidth = currBandwidth - settings.stepBandwidth;

						if (currBandwidth < Math.Floor(settings.avgBandwidth * (1.0 - bandwidthperc)))
						{
							currBandwidth = currBandwidth + settings.stepBandwidth;
							curveDirUp_BW = true;
						}
					}
				}
			}
		}

		public void AutoTamperRequestAfter(Session oSession)
		{ }

		public void AutoTamperResponseBefore(Session oSession)
		{ }

		public void AutoTamperResponseAfter(Session oSession)
		{ }

		public void OnBeforeReturningError(Session oSession)
		{ }
	}
}
