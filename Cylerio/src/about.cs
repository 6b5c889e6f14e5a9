/*
 * Shows a fixed-size About dialog whose version, patch and web address labels are filled from
 * Settings once the designer layout exists. The OK button is also the Enter key's button and
 * closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Cylerio.core;

namespace Cylerio
{
	/// <summary>
	/// The About dialog: the program's name, its version and patch, and the web address.
	/// </summary>
	public class about : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblWebUrl;
		private System.Windows.Forms.Button btOk;
		private System.ComponentModel.Container components = null;

		public about()
		{
			InitializeComponent();
			// This must run after InitializeComponent, because the labels do not exist until it
			// creates them; the text reads e.g. "Version " + VersionInfo + "  Patch " + PatchInfo.
			lblVersion.Text="Version " + Settings.VersionInfo + "  Patch " + Settings.PatchInfo;
			lblWebUrl.Text=Settings.WebUrl;
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(about));
			this.lblName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblWebUrl = new System.Windows.Forms.Label();
			this.btOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblName.Location = new System.Drawing.Point(16, 16);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(256, 32);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Cylerio";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(16, 56);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(256, 16);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblWebUrl
			// 
			this.lblWebUrl.ForeColor = System.Drawing.Color.Navy;
			this.lblWebUrl.Location = new System.Drawing.Point(16, 80);
			this.lblWebUrl.Name = "lblWebUrl";
			this.lblWebUrl.Size = new System.Drawing.Size(256, 16);
			this.lblWebUrl.TabIndex = 2;
			this.lblWebUrl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btOk.Location = new System.Drawing.Point(112, 112);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(64, 24);
			this.btOk.TabIndex = 3;
			this.btOk.Text = "OK";
			// 
			// about
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(288, 150);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {			this.btOk,			this.lblWebUrl,			this.lblVersion,			this.lblName});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "about";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About Cylerio";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
