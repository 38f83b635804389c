/*
 * Adds a "Bandwidth Simulation" menu to Fiddler's main menu and handles "SIMULATE" commands typed
 * into Fiddler's command line. The menu items open the options, visualisation and about dialogs.
 * Commands write values straight into the shared Settings singleton and persist them with Save.
 * Most of them also set reset_bw so the request-tampering code restarts the simulated bandwidth
 * from its midpoint. OnExecAction returns false for commands it does not recognise or cannot
 * parse.
 */
namespace selreZa.fiddler.connectionsimulator
{
	using System;

	using System.Windows.Forms;

	using Fiddler;

	public class CmdLinemanager: IHandleExecAction
	{
		private MenuItem miParent = new MenuItem();
		private MenuItem miConfig = new MenuItem();
		private MenuItem miVisualise = new MenuItem();
		private MenuItem miAbout = new MenuItem();

		/// <summary>
		/// This is the same singleton the request-tampering class reads, so changes made here take
		/// effect on the next request without any other notification.
		/// </summary>
		private Settings settings = Settings.Instance;

		#region IFiddlerExtension Members

		public void OnLoad()
		{
			this.miParent.Text = "&Bandwidth Simulation";
			this.miConfig.Text = "Configure...";
			this.miConfig.Click += new EventHandler(miConfig_Click);
			this.miParent.MenuItems.Add(miConfig);

			this.miVisualise.Text = "Visualise Selected...";
			this.miVisualise.Click += new EventHandler(miVisualise_Click);
			this.miParent.MenuItems.Add(miVisualise);

			this.miAbout.Text = "About...";
			this.miAbout.Click += new EventHandler(miAbout_Click);
			this.miParent.MenuItems.Add(miAbout);

			FiddlerApplication.UI.mnuMain.MenuItems.Add(miParent);
		}

		public void OnBeforeUnload()
		{
		}
		#endregion

		private void miAbout_Click(object sender, EventArgs e)
		{
			cfrmAbout abt = new cfrmAbout();
			// Forms shown with ShowDialog are not disposed when closed, so each handler disposes
			// its dialog after it returns.
			abt.ShowDialog();
			abt.Dispose();
		}

		private void miConfig_Click(object sender, EventArgs e)
		{
			cfrmOptions opt = new cfrmOptions();
			// Copies the current values into the form before it is shown.
			opt.LoadSettings(settings);
			opt.ShowDialog();
			opt.Dispose();
		}

		private void miVisualise_Click(object sender, EventArgs e)
		{
			cfrmVisualise cv = new cfrmVisualise();
			cv.ShowDialog();
			cv.Dispose();
		}

		/// <remarks>
		/// SIMULATE [parameter] [value/on/off]
		/// SIMULATE BANDWIDTH [kb/s] : automatically switches the mode to random, sawtooth or curve
		/// SIMULATE VARIANCE [%] : automatically switches the mode to random, sawtooth or curve
		/// SIMULATE BSTEP [kb/s] : the bandwidth step
		/// SIMULATE MODE [curve|flat|random|sawtooth] 
		/// SIMULATE OFF
		/// SIMULATE HELP
		/// SIMULATE INFO
		/// </remarks>
		#region IHandleExecAction Members

		public bool OnExecAction(string sCommand)
		{
			// Splits the command into words, e.g. "simulate bandwidth 64" gives three tokens, with
			// the value in the third.
			string[] oParsedParams = Utilities.Parameterize(sCommand);

			// return immediately if this call is not aimed at us.
			if (oParsedParams.Length < 2 || oParsedParams[0].ToUpper() != "SIMULATE")
				return false;

			// check basic params
			if (oParsedParams.Length != 3 && oParsedParams[1].ToUpper() != "RESET" 
				&& oParsedParams[1].ToUpper() != "HELP" && oParsedParams[1].ToUpper() != "INFO" 
				&& oParsedParams[1].ToUpper() != "CONFIG" && oParsedParams[1].ToUpper() != "OFF")
				return false;

			// Only three-token commands get past the guard above, apart from RESET, HELP, INFO,
			// CONFIG and OFF. So reading the third token here and in BSTEP, VARIANCE and MODE
			// cannot go out of range.
			if (oParsedParams[1].ToUpper() == "BANDWIDTH") // KB/s
			{
				try
				{
					// Convert.ToInt32 throws on text such as "fast", and the catch turns that into
					// a false result before Save runs.
					this.settings.avgBandwidth = Convert.ToInt32(oParsedParams[2]);
					this.settings.Save();
					// On the next request the tampering code sets the current bandwidth to
					// avgBandwidth and clears this flag.
					this.settings.reset_bw = true; // trigger bandwidth reset
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}

			if (oParsedParams[1].ToUpper() == "BSTEP")     // KB/s
			{
				try
				{
					// No reset here, so the current bandwidth keeps its value and only the size of
					// later per-request steps changes.
					this.settings.stepBandwidth = Convert.ToInt32(oParsedParams[2]);
					this.settings.Save();
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}				

			if (oParsedParams[1].ToUpper() == "VARIANCE") // percentage
			{
				try
				{
					// With avgBandwidth 80 and varyBy 50, sawtooth and curve modes move between
					// floor(80*0.5)=40 and floor(80*1.5)=120.
					this.settings.varyBy = Convert.ToInt32(oParsedParams[2]);
					this.settings.Save();
					this.settings.reset_bw = true; // trigger bandwidth reset
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}					
			
			if (oParsedParams[1].ToUpper() == "CONFIG")
			{
				try
				{
					cfrmOptions opt = new cfrmOptions();
					opt.LoadSettings(this.settings);
					opt.ShowDialog();
					opt.Dispose();
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}					
			
			if (oParsedParams[1].ToUpper() == "RESET")
			{
				try
				{
					this.settings.reset_bw = true; // trigger bandwidth reset
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}

			if (oParsedParams[1].ToUpper() == "HELP")
			{
				try
				{
					MessageBox.Show("Commands:-\nhelp\nbandwidth [n] - kbps (midpoint)\n variance [n]%\nmode=[curve|flat|random|sawtooth]\nreset - reset to midpoint\ninfo - display settings\nbstep - step in kbps for curve & drop", "Simulation Commands", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}

			if (oParsedParams[1].ToUpper() == "INFO")
			{
				try
				{
					MessageBox.Show("Settings:-\nMode=" + this.settings.mode.ToString() +
									"\nBandwidth Midpoint=" + this.settings.avgBandwidth + "kbps" +
									"\nVariance " + this.settings.varyBy + "%" +
									"\nBandwidth step= " + this.settings.stepBandwidth +
									"kbps for curve & drop", 
									"Simulation Values", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception)
				{
					return false;
				}

				return true;
			}

			if (oParsedParams[1].ToUpper() == "MODE") 
			{
				// Matching is case-insensitive, and an unknown mode name returns false without
				// saving or resetting.
				if (oParsedParams[2].ToUpper() == "CURVE")
					this.settings.mode = ConnSimType.Curve;
				else
					if (oParsedParams[2].ToUpper() == "FLAT")
						this.settings.mode = ConnSimType.Flat;
					else
						if (oParsedParams[2].ToUpper() == "SAWTOOTH")
							this.settings.mode = ConnSimType.SawTooth;
						else
							if (oParsedParams[2].ToUpper() == "RANDOM")
								this.settings.mode = ConnSimType.Random;
							else return false;

				this.settings.Save();
				this.settings.reset_bw = true; // trigger bandwidth reset
				return true;
			} 

			if (oParsedParams[1].ToUpper() == "OFF")
			{
				// Only the mode changes. sim404 keeps its value, and the 404 simulation is checked
				// before the mode, so simulated 404s can still happen.
				this.settings.mode = ConnSimType.Off;
				this.settings.Save();

				this.settings.reset_bw = true; // trigger bandwidth reset
				return true;
			} 
			
			return false;
		}

		#endregion
	}
}
