/*
 * A modal options dialog that edits the shared Settings object in place. LoadSettings stores the
 * object and copies its seven persisted values into the controls. OK copies the control values
 * back, saves them and raises reset_bw. Cancel skips the handler and touches nothing. LoadSettings
 * must run before OK is clicked, because the handler writes through the stored reference.
 */
using System;
using System.Windows.Forms;


namespace selreZa.fiddler.connectionsimulator
{
	/// <summary>
	/// Shows every persisted setting. OK writes them back into the given Settings and saves them,
	/// as the SIMULATE commands do; Cancel leaves them as they were.
	/// </summary>
	public class cfrmOptions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Controls
		private System.Windows.Forms.Label lblMode;
		private System.Windows.Forms.ComboBox cboMode;
		private System.Windows.Forms.Label lblMidpoint;
		private System.Windows.Forms.NumericUpDown numMidpoint;
		private System.Windows.Forms.Label lblVariance;
		private System.Windows.Forms.NumericUpDown numVariance;
		private System.Windows.Forms.Label lblStep;
		private System.Windows.Forms.NumericUpDown numStep;
		private System.Windows.Forms.Label lblDownload;
		private System.Windows.Forms.NumericUpDown numDownload;
		private System.Windows.Forms.CheckBox chkSim404;
		private System.Windows.Forms.Label lblSim404When;
		private System.Windows.Forms.NumericUpDown numSim404When;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		#endregion

		/// <summary>
		/// Null until LoadSettings runs; cmdOK_Click writes through it.
		/// </summary>
		private Settings settings;

		public cfrmOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void LoadSettings(Settings settings)
		{
			this.settings = settings;

			// SelectedItem is matched by equality against the five boxed ConnSimType values added
			// in InitializeComponent.
			cboMode.SelectedItem = settings.mode;
			numMidpoint.Value = settings.avgBandwidth;
			numVariance.Value = settings.varyBy;
			numStep.Value = settings.stepBandwidth;
			// Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so this setting
			// must be 1..100 here (Maximum keeps the NumericUpDown default of 100); the other
			// numeric settings must be 0..1000000.
			numDownload.Value = settings.DownloadPerc;
			chkSim404.Checked = settings.sim404;
			numSim404When.Value = settings.sim404_when;
		}

		private void cmdOK_Click(object sender, EventArgs e)
		{
			// The unboxing cast needs a selection. Because cmdOK carries DialogResult.OK, the
			// dialog closes with OK after this handler returns.
			settings.mode = (ConnSimType)cboMode.SelectedItem;
			settings.avgBandwidth = (int)numMidpoint.Value;
			settings.varyBy = (int)numVariance.Value;
			settings.stepBandwidth = (int)numStep.Value;
			settings.DownloadPerc = (int)numDownload.Value;
			settings.sim404 = chkSim404.Checked;
			settings.sim404_when = (int)numSim404When.Value;
			settings.Save();
			settings.reset_bw = true; // trigger bandwidth reset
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
            this.lblMode = new System.Windows.Forms.Label();
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.lblMidpoint = new System.Windows.Forms.Label();
            this.numMidpoint = new System.Windows.Forms.NumericUpDown();
            this.lblVariance = new System.Windows.Forms.Label();
            this.numVariance = new System.Windows.Forms.NumericUpDown();
            this.lblStep = new System.Windows.Forms.Label();
            this.numStep = new System.Windows.Forms.NumericUpDown();
            this.lblDownload = new System.Windows.Forms.Label();
            this.numDownload = new System.Windows.Forms.NumericUpDown();
            this.chkSim404 = new System.Windows.Forms.CheckBox();
            this.lblSim404When = new System.Windows.Forms.Label();
            this.numSim404When = new System.Windows.Forms.NumericUpDown();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numMidpoint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVariance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDownload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSim404When)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMode
            // 
            this.lblMode.Location = new System.Drawing.Point(12, 15);
            this.lblMode.Name = "lblMode";
            this.lblMode.Size = new System.Drawing.Size(180, 20);
            this.lblMode.Text = "Mode:";
            // 
            // cboMode
            // 
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.Items.AddRange(new object[] {
            ConnSimType.Random,
            ConnSimType.Curve,
            ConnSimType.SawTooth,
            ConnSimType.Flat,
            ConnSimType.Off});
            this.cboMode.Location = new System.Drawing.Point(200, 12);
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(120, 21);
            this.cboMode.TabIndex = 0;
            // 
            // lblMidpoint
            // 
            this.lblMidpoint.Location = new System.Drawing.Point(12, 43);
            this.lblMidpoint.Name = "lblMidpoint";
            this.lblMidpoint.Size = new System.Drawing.Size(180, 20);
            this.lblMidpoint.Text = "Bandwidth midpoint (kb/s):";
            // 
            // numMidpoint
            // 
            this.numMidpoint.Location = new System.Drawing.Point(200, 40);
            this.numMidpoint.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
            this.numMidpoint.Name = "numMidpoint";
            this.numMidpoint.Size = new System.Drawing.Size(120, 20);
            this.numMidpoint.TabIndex = 1;
            // 
            // lblVariance
            // 
            this.lblVariance.Location = new System.Drawing.Point(12, 71);
            this.lblVariance.Name = "lblVariance";
            this.lblVariance.Size = new System.Drawing.Size(180, 20);
            this.lblVariance.Text = "Variance (%):";
            // 
            // numVariance
            // 
            this.numVariance.Location = new System.Drawing.Point(200, 68);
            this.numVariance.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
            this.numVariance.Name = "numVariance";
            this.numVariance.Size = new System.Drawing.Size(120, 20);
            this.numVariance.TabIndex = 2;
            // 
            // lblStep
            // 
            this.lblStep.Location = new System.Drawing.Point(12, 99);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(180, 20);
            this.lblStep.Text = "Bandwidth step (kb/s):";
            // 
            // numStep
            // 
            this.numStep.Location = new System.Drawing.Point(200, 96);
            this.numStep.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
            this.numStep.Name = "numStep";
            this.numStep.Size = new System.Drawing.Size(120, 20);
            this.numStep.TabIndex = 3;
            // 
            // lblDownload
            // 
            this.lblDownload.Location = new System.Drawing.Point(12, 127);
            this.lblDownload.Name = "lblDownload";
            this.lblDownload.Size = new System.Drawing.Size(180, 20);
            this.lblDownload.Text = "Download share (%):";
            // 
            // numDownload
            // 
            this.numDownload.Location = new System.Drawing.Point(200, 124);
            this.numDownload.Minimum = new decimal(new int[] {1, 0, 0, 0});
            this.numDownload.Name = "numDownload";
            this.numDownload.Size = new System.Drawing.Size(120, 20);
            this.numDownload.TabIndex = 4;
            this.numDownload.Value = new decimal(new int[] {1, 0, 0, 0});
            // 
            // chkSim404
            // 
            this.chkSim404.Location = new System.Drawing.Point(12, 152);
            this.chkSim404.Name = "chkSim404";
            this.chkSim404.Size = new System.Drawing.Size(300, 20);
            this.chkSim404.TabIndex = 5;
            this.chkSim404.Text = "Simulate 404s";
            // 
            // lblSim404When
            // 
            this.lblSim404When.Location = new System.Drawing.Point(12, 183);
            this.lblSim404When.Name = "lblSim404When";
            this.lblSim404When.Size = new System.Drawing.Size(180, 20);
            this.lblSim404When.Text = "404 every N requests (0 = random):";
            // 
            // numSim404When
            // 
            this.numSim404When.Location = new System.Drawing.Point(200, 180);
            this.numSim404When.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
            this.numSim404When.Name = "numSim404When";
            this.numSim404When.Size = new System.Drawing.Size(120, 20);
            this.numSim404When.TabIndex = 6;
            // 
            // cmdOK
            // 
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Location = new System.Drawing.Point(164, 215);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 7;
            this.cmdOK.Text = "OK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(245, 215);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 8;
            this.cmdCancel.Text = "Cancel";
            // 
            // cfrmOptions
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(332, 250);
            this.Controls.Add(this.lblMode);
            this.Controls.Add(this.cboMode);
            this.Controls.Add(this.lblMidpoint);
            this.Controls.Add(this.numMidpoint);
            this.Controls.Add(this.lblVariance);
            this.Controls.Add(this.numVariance);
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.numStep);
            this.Controls.Add(this.lblDownload);
            this.Controls.Add(this.numDownload);
            this.Controls.Add(this.chkSim404);
            this.Controls.Add(this.lblSim404When);
            this.Controls.Add(this.numSim404When);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "cfrmOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connection Simulator Options";
            ((System.ComponentModel.ISupportInitialize)(this.numMidpoint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVariance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDownload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSim404When)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

	}
}
