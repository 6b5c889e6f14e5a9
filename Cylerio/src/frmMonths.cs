/*
 * A dialog with twelve month check boxes that edits the static frmCreateJob.monthsSelected array
 * in place. Loading the form ticks each box from its array slot, and the Close button writes 1 or
 * 0 back for each box, then closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Cylerio
{
	public class frmMonths : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox grpMonthSelect;
		private System.Windows.Forms.CheckBox chkMonth1;
		private System.Windows.Forms.CheckBox chkMonth2;
		private System.Windows.Forms.CheckBox chkMonth3;
		private System.Windows.Forms.CheckBox chkMonth4;
		private System.Windows.Forms.CheckBox chkMonth5;
		private System.Windows.Forms.CheckBox chkMonth6;
		private System.Windows.Forms.CheckBox chkMonth7;
		private System.Windows.Forms.CheckBox chkMonth8;
		private System.Windows.Forms.CheckBox chkMonth9;
		private System.Windows.Forms.CheckBox chkMonth10;
		private System.Windows.Forms.CheckBox chkMonth11;
		private System.Windows.Forms.CheckBox chkMonth12;
		/// <summary>
		/// Only this button's handler writes the selection back; the form has no control box, and
		/// no other code here stores the ticks.
		/// </summary>
		private System.Windows.Forms.Button btMnthClose;

		private System.ComponentModel.Container components = null;

		public frmMonths()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container only on explicit disposal, then lets the base form
		/// release its own resources.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMonths));
			this.grpMonthSelect = new System.Windows.Forms.GroupBox();
			this.chkMonth12 = new System.Windows.Forms.CheckBox();
			this.chkMonth11 = new System.Windows.Forms.CheckBox();
			this.chkMonth10 = new System.Windows.Forms.CheckBox();
			this.chkMonth9 = new System.Windows.Forms.CheckBox();
			this.chkMonth8 = new System.Windows.Forms.CheckBox();
			this.chkMonth7 = new System.Windows.Forms.CheckBox();
			this.chkMonth6 = new System.Windows.Forms.CheckBox();
			this.chkMonth5 = new System.Windows.Forms.CheckBox();
			this.chkMonth4 = new System.Windows.Forms.CheckBox();
			this.chkMonth3 = new System.Windows.Forms.CheckBox();
			this.chkMonth2 = new System.Windows.Forms.CheckBox();
			this.chkMonth1 = new System.Windows.Forms.CheckBox();
			this.btMnthClose = new System.Windows.Forms.Button();
			this.grpMonthSelect.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpMonthSelect
			// 
			this.grpMonthSelect.Controls.Add(this.chkMonth12);
			this.grpMonthSelect.Controls.Add(this.chkMonth11);
			this.grpMonthSelect.Controls.Add(this.chkMonth10);
			this.grpMonthSelect.Controls.Add(this.chkMonth9);
			this.grpMonthSelect.Controls.Add(this.chkMonth8);
			this.grpMonthSelect.Controls.Add(this.chkMonth7);
			this.grpMonthSelect.Controls.Add(this.chkMonth6);
			this.grpMonthSelect.Controls.Add(this.chkMonth5);
			this.grpMonthSelect.Controls.Add(this.chkMonth4);
			this.grpMonthSelect.Controls.Add(this.chkMonth3);
			this.grpMonthSelect.Controls.Add(this.chkMonth2);
			this.grpMonthSelect.Controls.Add(this.chkMonth1);
			this.grpMonthSelect.Location = new System.Drawing.Point(16, 14);
			this.grpMonthSelect.Name = "grpMonthSelect";
			this.grpMonthSelect.Size = new System.Drawing.Size(248, 186);
			this.grpMonthSelect.TabIndex = 0;
			this.grpMonthSelect.TabStop = false;
			// 
			// chkMonth12
			// 
			this.chkMonth12.Location = new System.Drawing.Point(135, 152);
			this.chkMonth12.Name = "chkMonth12";
			this.chkMonth12.Size = new System.Drawing.Size(96, 16);
			this.chkMonth12.TabIndex = 11;
			this.chkMonth12.Text = "December";
			// 
			// chkMonth11
			// 
			this.chkMonth11.Location = new System.Drawing.Point(135, 128);
			this.chkMonth11.Name = "chkMonth11";
			this.chkMonth11.Size = new System.Drawing.Size(96, 16);
			this.chkMonth11.TabIndex = 10;
			this.chkMonth11.Text = "November";
			// 
			// chkMonth10
			// 
			this.chkMonth10.Location = new System.Drawing.Point(135, 104);
			this.chkMonth10.Name = "chkMonth10";
			this.chkMonth10.Size = new System.Drawing.Size(96, 16);
			this.chkMonth10.TabIndex = 9;
			this.chkMonth10.Text = "October";
			// 
			// chkMonth9
			// 
			this.chkMonth9.Location = new System.Drawing.Point(135, 80);
			this.chkMonth9.Name = "chkMonth9";
			this.chkMonth9.Size = new System.Drawing.Size(96, 16);
			this.chkMonth9.TabIndex = 8;
			this.chkMonth9.Text = "September";
			// 
			// chkMonth8
			// 
			this.chkMonth8.Location = new System.Drawing.Point(135, 56);
			this.chkMonth8.Name = "chkMonth8";
			this.chkMonth8.Size = new System.Drawing.Size(96, 16);
			this.chkMonth8.TabIndex = 7;
			this.chkMonth8.Text = "August";
			// 
			// chkMonth7
			// 
			this.chkMonth7.Location = new System.Drawing.Point(135, 32);
			this.chkMonth7.Name = "chkMonth7";
			this.chkMonth7.Size = new System.Drawing.Size(96, 16);
			this.chkMonth7.TabIndex = 6;
			this.chkMonth7.Text = "July";
			// 
			// chkMonth6
			// 
			this.chkMonth6.Location = new System.Drawing.Point(25, 152);
			this.chkMonth6.Name = "chkMonth6";
			this.chkMonth6.Size = new System.Drawing.Size(96, 16);
			this.chkMonth6.TabIndex = 5;
			this.chkMonth6.Text = "June";
			// 
			// chkMonth5
			// 
			this.chkMonth5.Location = new System.Drawing.Point(25, 128);
			this.chkMonth5.Name = "chkMonth5";
			this.chkMonth5.Size = new System.Drawing.Size(96, 16);
			this.chkMonth5.TabIndex = 4;
			this.chkMonth5.Text = "May";
			// 
			// chkMonth4
			// 
			this.chkMonth4.Location = new System.Drawing.Point(25, 104);
			this.chkMonth4.Name = "chkMonth4";
			this.chkMonth4.Size = new System.Drawing.Size(96, 16);
			this.chkMonth4.TabIndex = 3;
			this.chkMonth4.Text = "April";
			// 
			// chkMonth3
			// 
			this.chkMonth3.Location = new System.Drawing.Point(25, 80);
			this.chkMonth3.Name = "chkMonth3";
			this.chkMonth3.Size = new System.Drawing.Size(96, 16);
			this.chkMonth3.TabIndex = 2;
			this.chkMonth3.Text = "March";
			// 
			// chkMonth2
			// 
			this.chkMonth2.Location = new System.Drawing.Point(25, 56);
			this.chkMonth2.Name = "chkMonth2";
			this.chkMonth2.Size = new System.Drawing.Size(96, 16);
			this.chkMonth2.TabIndex = 1;
			this.chkMonth2.Text = "February";
			// 
			// chkMonth1
			// 
			this.chkMonth1.Location = new System.Drawing.Point(25, 32);
			this.chkMonth1.Name = "chkMonth1";
			this.chkMonth1.Size = new System.Drawing.Size(96, 16);
			this.chkMonth1.TabIndex = 0;
			this.chkMonth1.Text = "January";
			// 
			// btMnthClose
			// 
			this.btMnthClose.BackColor = System.Drawing.Color.Transparent;
			this.btMnthClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btMnthClose.Location = new System.Drawing.Point(104, 208);
			this.btMnthClose.Name = "btMnthClose";
			this.btMnthClose.Size = new System.Drawing.Size(72, 24);
			this.btMnthClose.TabIndex = 1;
			this.btMnthClose.Text = "Close";
			this.btMnthClose.Click += new System.EventHandler(this.btMnthClose_Click);
			// 
			// frmMonths
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(280, 238);
			this.ControlBox = false;
			this.Controls.Add(this.btMnthClose);
			this.Controls.Add(this.grpMonthSelect);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMonths";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Cylerio::Select Months";
			this.Load += new System.EventHandler(this.frmMonths_Load);
			this.grpMonthSelect.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Slot i of monthsSelected is the group box's i-th child, so the mapping follows the order
		/// of the Controls.Add calls above; reordering them remaps months. Any nonzero value ticks
		/// the box.
		/// </summary>
		private void frmMonths_Load(object sender, System.EventArgs e)
		{		
			// With the Add order in InitializeComponent, slot 0 maps to the December box and slot
			// 11 to January; the array needs at least 12 slots.
			for(int i=0; i<12; i++)
				if(frmCreateJob.monthsSelected[i]==0)
					((CheckBox)grpMonthSelect.Controls[i]).Checked = false;
				else
					((CheckBox)grpMonthSelect.Controls[i]).Checked = true;
		}

		private void btMnthClose_Click(object sender, System.EventArgs e)
		{
			Control.ControlCollection ac= grpMonthSelect.Controls;
			// Writes back with the same child indexing as the load. Every child of the group box
			// must be a CheckBox or the cast throws.
			foreach(Control c in ac)
				if(((CheckBox)c).Checked)
					frmCreateJob.monthsSelected[ac.IndexOf(c)]=1;			
				else
					frmCreateJob.monthsSelected[ac.IndexOf(c)]=0;			
			// Closing only after the loop means the array already holds the new selection when the
			// form goes away.
			this.Close();
		}

	}
}
