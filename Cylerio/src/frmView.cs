/*
 * Shows one stored job read-only and lets the user go on to restore or delete it. The constructor
 * builds the controls, then loadJob fills them from three queries over one shared connection: the
 * job row, its detail rows and its schedule row. The Restore and Delete buttons hide this form and
 * open their dialogs modally. Closing this form shows ParentForm again when it has been set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using Cylerio.core;

namespace Cylerio
{
	/// <summary>
	/// A read-only view of one job: its sources, destination, copy option, schedule and comments.
	/// </summary>
	public class frmView : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblJob;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblCreated;
		private System.Windows.Forms.ListView lvwSources;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblDestination;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblCopy;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblSchedule;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtComments;
		private System.Windows.Forms.Button btRestore;
		private System.Windows.Forms.Button btDelete;
		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Label lblMessage;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The main form, hidden while this form shows.
		/// </summary>
		public new frmMain ParentForm;

		/// <summary>
		/// The job name is shown as given and is also the lookup key. InitializeComponent must run
		/// first because loadJob writes into its controls, so any database error surfaces here,
		/// before the form is shown.
		/// </summary>
		public frmView(string strJobName)
		{
			InitializeComponent();
			lblJob.Text=strJobName;
			loadJob(strJobName);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmView));
			this.lblJob = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.lblCreated = new System.Windows.Forms.Label();
			this.lvwSources = new System.Windows.Forms.ListView();
			this.label2 = new System.Windows.Forms.Label();
			this.lblDestination = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblCopy = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblSchedule = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtComments = new System.Windows.Forms.TextBox();
			this.btRestore = new System.Windows.Forms.Button();
			this.btDelete = new System.Windows.Forms.Button();
			this.btClose = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblJob
			// 
			this.lblJob.BackColor = System.Drawing.Color.Transparent;
			this.lblJob.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblJob.Location = new System.Drawing.Point(16, 36);
			this.lblJob.Name = "lblJob";
			this.lblJob.Size = new System.Drawing.Size(440, 24);
			this.lblJob.TabIndex = 0;
			this.lblJob.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(40, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Created on";
			// 
			// lblCreated
			// 
			this.lblCreated.BackColor = System.Drawing.Color.Transparent;
			this.lblCreated.Location = new System.Drawing.Point(136, 72);
			this.lblCreated.Name = "lblCreated";
			this.lblCreated.Size = new System.Drawing.Size(304, 16);
			this.lblCreated.TabIndex = 2;
			// 
			// lvwSources
			// 
			this.lvwSources.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvwSources.Columns.Add("Source", 300, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvwSources.Columns.Add("Type", 96, System.Windows.Forms.HorizontalAlignment.Left);
			this.lvwSources.GridLines = true;
			this.lvwSources.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwSources.Location = new System.Drawing.Point(40, 96);
			this.lvwSources.Name = "lvwSources";
			this.lvwSources.Size = new System.Drawing.Size(400, 128);
			this.lvwSources.TabIndex = 3;
			this.lvwSources.View = System.Windows.Forms.View.Details;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(40, 236);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Destination";
			// 
			// lblDestination
			// 
			this.lblDestination.BackColor = System.Drawing.Color.Transparent;
			this.lblDestination.Location = new System.Drawing.Point(136, 236);
			this.lblDestination.Name = "lblDestination";
			this.lblDestination.Size = new System.Drawing.Size(304, 16);
			this.lblDestination.TabIndex = 5;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(40, 260);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.TabIndex = 6;
			this.label3.Text = "Copy";
			// 
			// lblCopy
			// 
			this.lblCopy.BackColor = System.Drawing.Color.Transparent;
			this.lblCopy.Location = new System.Drawing.Point(136, 260);
			this.lblCopy.Name = "lblCopy";
			this.lblCopy.Size = new System.Drawing.Size(304, 16);
			this.lblCopy.TabIndex = 7;
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(40, 284);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(88, 16);
			this.label4.TabIndex = 8;
			this.label4.Text = "Schedule";
			// 
			// lblSchedule
			// 
			this.lblSchedule.BackColor = System.Drawing.Color.Transparent;
			this.lblSchedule.Location = new System.Drawing.Point(136, 284);
			this.lblSchedule.Name = "lblSchedule";
			this.lblSchedule.Size = new System.Drawing.Size(304, 32);
			this.lblSchedule.TabIndex = 9;
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.Location = new System.Drawing.Point(40, 324);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 16);
			this.label5.TabIndex = 10;
			this.label5.Text = "Comments";
			// 
			// txtComments
			// 
			this.txtComments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtComments.Location = new System.Drawing.Point(136, 324);
			this.txtComments.Multiline = true;
			this.txtComments.Name = "txtComments";
			this.txtComments.ReadOnly = true;
			this.txtComments.Size = new System.Drawing.Size(304, 88);
			this.txtComments.TabIndex = 11;
			this.txtComments.Text = "";
			// 
			// btRestore
			// 
			this.btRestore.BackColor = System.Drawing.Color.Transparent;
			this.btRestore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btRestore.Location = new System.Drawing.Point(136, 436);
			this.btRestore.Name = "btRestore";
			this.btRestore.Size = new System.Drawing.Size(64, 24);
			this.btRestore.TabIndex = 12;
			this.btRestore.Text = "Restore";
			this.btRestore.Click += new System.EventHandler(this.btRestore_Click);
			// 
			// btDelete
			// 
			this.btDelete.BackColor = System.Drawing.Color.Transparent;
			this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btDelete.Location = new System.Drawing.Point(208, 436);
			this.btDelete.Name = "btDelete";
			this.btDelete.Size = new System.Drawing.Size(64, 24);
			this.btDelete.TabIndex = 13;
			this.btDelete.Text = "Delete";
			this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
			// 
			// btClose
			// 
			this.btClose.BackColor = System.Drawing.Color.Transparent;
			this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btClose.Location = new System.Drawing.Point(280, 436);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(64, 24);
			this.btClose.TabIndex = 14;
			this.btClose.Text = "Close";
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Location = new System.Drawing.Point(500, 40);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(136, 400);
			this.lblMessage.TabIndex = 15;
			this.lblMessage.Text = "You can view the Source, Destination, Schedule and Comments of the job. Click 'Restore' to restore the job or 'Delete' to delete the job or a copy of it.";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// frmView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(646, 484);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {			this.lblMessage,			this.btClose,			this.btDelete,			this.btRestore,			this.txtComments,			this.label5,			this.lblSchedule,			this.label4,			this.lblCopy,			this.label3,			this.lblDestination,			this.label2,			this.lvwSources,			this.lblCreated,			this.label1,			this.lblJob});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cylerio::View Job";
			this.Closed += new System.EventHandler(this.frmView_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Reads the job, its sources and its schedule from the database.
		/// </summary>
		private void loadJob(string strJobName)
		{
			// Stays 0 when no undeleted job has this name, and the schedule query below then runs
			// with 0.
			int nJobId=0;
			OleDbConnection cnn=Utility.OpenConnection();
			OleDbParameter[] prParams=new OleDbParameter[1];
			prParams[0]=new OleDbParameter("@vname",strJobName);
			// Each reader is closed before the next query runs on the same connection, so only one
			// reader is open at a time, and the connection is closed once at the end.
			OleDbDataReader dbReader=Utility.GetReader(ref cnn,"Select njob_id,ddate_created,vcomments from tbl_jobs where vjob_name=? and vdel_status='0'",prParams);
			if(dbReader.Read())
			{
				nJobId=dbReader.GetInt32(0);
				lblCreated.Text=dbReader.GetDateTime(1).ToString();
				txtComments.Text=dbReader.GetString(2);
			}
			dbReader.Close();
			prParams[0]=new OleDbParameter("@vname",strJobName);
			dbReader=Utility.GetReader(ref cnn,"Select vsource,vsource_type,vdestination,vdest_type,voverwrite from tbl_jobdetails where vname=? and vdel_status='0'",prParams);
			while(dbReader.Read())
			{
				// Every detail row adds one source line: type D shows as Folder and any other
				// value as File. The destination and copy labels are rewritten for each row, so
				// the last row read decides them.
				lvwSources.Items.Add(new ListViewItem(new string[] {dbReader.GetString(0),dbReader.GetString(1).Equals("D")?"Folder":"File"}));
				// Destination type W shows the configured web server instead of the stored
				// destination column.
				if(dbReader.GetString(3).Equals("W"))
					lblDestination.Text="Web server (" + Settings.WebServer + ")";
				else
					lblDestination.Text=dbReader.GetString(2);
				// Overwrite flag O means one copy kept up to date, and any other value means a new
				// copy on each run.
				if(dbReader.GetString(4).Equals("O"))
					lblCopy.Text="Maintain single copy";
				else
					lblCopy.Text="Create new copy each time";
			}
			dbReader.Close();
			prParams[0]=new OleDbParameter("@jid",nJobId);
			dbReader=Utility.GetReader(ref cnn,"Select vschedule_type,dstart_date,vstart_time,vweek_days,nmonth_day,vmonths from tbl_schedule where njob_id=?",prParams);
			// frmCreateJob.describeSchedule turns the six schedule columns into the text shown.
			if(dbReader.Read())
				lblSchedule.Text=frmCreateJob.describeSchedule(dbReader.GetString(0),dbReader.GetString(1),dbReader.GetString(2),dbReader.GetString(3),dbReader.GetInt32(4),dbReader.GetString(5));
			else
				lblSchedule.Text="Not scheduled";
			dbReader.Close();
			cnn.Close();
		}

		private void btRestore_Click(object sender, System.EventArgs e)
		{
			// The restore dialog gets the job name untrimmed and this form as ParentView. This
			// form stays hidden while the modal dialog runs.
			frmRestore fR=new frmRestore(lblJob.Text);
			fR.ParentView=this;
			this.Hide();
			fR.ShowDialog();
		}

		private void btDelete_Click(object sender, System.EventArgs e)
		{
			// Unlike restore, the name is trimmed here, and the dialog is also handed the main
			// form through ParentMain.
			frmDelete fd=new frmDelete(lblJob.Text.Trim());
			fd.ParentView=this;
			fd.ParentMain=ParentForm;
			this.Hide();
			fd.ShowDialog();
		}

		private void btClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void frmView_Closed(object sender, System.EventArgs e)
		{
			// ParentForm is set by whoever opens this form; when it is null, closing shows
			// nothing.
			if(ParentForm!=null)
				ParentForm.Show();
		}
	}
}
