/*
 * A Windows Forms front end that collects SMS recipients, message text, credentials and send
 * options, and pushes each value straight into one shared mySMS object. Every handler writes a
 * control's value into that object and, where the object may reject or alter it, reads the stored
 * value back into the control. The recipient list box is always rebuilt from the object's own
 * list, so list positions line up with the object's indexes. Sending reports per-number errors or
 * a general description, then starts a timer that refreshes the credit label once.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using com.ixrinix.NET;//Add com.ixrinix.NET.ElraNex Dll namespace.
using System.Text.RegularExpressions;

namespace ElraNex_Csharp
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Fires 10 seconds after a send; its tick handler disables it again, so it refreshes the
		/// credit label only once per send.
		/// </summary>
		private System.Windows.Forms.Timer timer1;
        internal Label Label1;
        /// <summary>
        /// Holds all state for the form: recipients, message, sender, credentials, gateway,
        /// quality, type and security flags. Every handler below reads from or writes to this
        /// single instance.
        /// </summary>
        private com.ixrinix.NET.ElraNex mySMS = new ElraNex();
        internal Button btnDelGSMNumber;
        internal Button btnBrowse;
        internal Label Label8;
        internal Button btmClearGsm;
        internal Button btnGSMDeleteSelected;
        internal Button cmdAddGSM;
        internal TextBox txtNewGSM;
        /// <summary>
        /// Mirrors mySMS.get_GSM in the same order, which lets btnGSMDeleteSelected pass
        /// SelectedIndex directly to remove_GSM.
        /// </summary>
        internal ListBox lstGSM;
        #region file selection
        /// <summary>
        /// Used by btnBrowse_Click to choose a text file of numbers, one per line.
        /// </summary>
        private OpenFileDialog OFD1;
        #endregion
        internal Label Label7;
        internal ComboBox cboType;
        internal CheckBox chkTest;
        internal Label lblCredit;
        internal Button btnUpdateCredit;
        internal Button btnSend;
        internal TextBox txtPassword;
        internal Label Label6;
        internal TextBox txtUser;
        internal Label Label5;
        internal TextBox txtGateway;
        internal Label Label4;
        internal TextBox txtSMSMsg;
        internal Label LabelSMS;
        internal Label Label2;
        internal TextBox txtSender;
        internal Button btnAddType;
        private CheckBox chkHTTPS;
        private CheckBox checkBoxHQ;
        private CheckBox checkBoxMQ;
        private Label label9;
        private TextBox textBoxDelivery;
        /// <summary>
        /// Disposes the designer container and the components it owns, such as timer1, before the
        /// base form cleans up.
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

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.OFD1 = new System.Windows.Forms.OpenFileDialog();
            this.Label1 = new System.Windows.Forms.Label();
            this.btnDelGSMNumber = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.Label8 = new System.Windows.Forms.Label();
            this.btmClearGsm = new System.Windows.Forms.Button();
            this.btnGSMDeleteSelected = new System.Windows.Forms.Button();
            this.cmdAddGSM = new System.Windows.Forms.Button();
            this.txtNewGSM = new System.Windows.Forms.TextBox();
            this.lstGSM = new System.Windows.Forms.ListBox();
            this.Label7 = new System.Windows.Forms.Label();
            this.cboType = new System.Windows.Forms.ComboBox();
            this.chkTest = new System.Windows.Forms.CheckBox();
            this.lblCredit = new System.Windows.Forms.Label();
            this.btnUpdateCredit = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.Label6 = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.Label5 = new System.Windows.Forms.Label();
            this.txtGateway = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.txtSMSMsg = new System.Windows.Forms.TextBox();
            this.LabelSMS = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.txtSender = new System.Windows.Forms.TextBox();
            this.btnAddType = new System.Windows.Forms.Button();
            this.chkHTTPS = new System.Windows.Forms.CheckBox();
            this.checkBoxHQ = new System.Windows.Forms.CheckBox();
            this.checkBoxMQ = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxDelivery = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 10000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // OFD1
            // 
            this.OFD1.AddExtension = false;
            this.OFD1.DefaultExt = "*.txt";
            // 
            // Label1
            // 
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            this.Label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label1.Location = new System.Drawing.Point(12, 9);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(240, 16);
            this.Label1.TabIndex = 4;
            this.Label1.Text = "Type a GSM number using international format";
            // 
            // btnDelGSMNumber
            // 
            this.btnDelGSMNumber.BackColor = System.Drawing.SystemColors.Control;
            this.btnDelGSMNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDelGSMNumber.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnDelGSMNumber.Location = new System.Drawing.Point(15, 26);
            this.btnDelGSMNumber.Name = "btnDelGSMNumber";
            this.btnDelGSMNumber.Size = new System.Drawing.Size(24, 24);
            this.btnDelGSMNumber.TabIndex = 6;
            this.btnDelGSMNumber.Text = "-";
            this.btnDelGSMNumber.UseVisualStyleBackColor = false;
            this.btnDelGSMNumber.Click += new System.EventHandler(this.btnDelGSMNumber_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(188, 57);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(64, 24);
            this.btnBrowse.TabIndex = 15;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // Label8
            // 
            this.Label8.BackColor = System.Drawing.SystemColors.Control;
            this.Label8.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Label8.Location = new System.Drawing.Point(12, 63);
            this.Label8.Name = "Label8";
            this.Label8.Size = new System.Drawing.Size(176, 16);
            this.Label8.TabIndex = 14;
            this.Label8.Text = "Import GSM from a text file (*.txt)";
            // 
            // btmClearGsm
            // 
            this.btmClearGsm.Enabled = false;
            this.btmClearGsm.Location = new System.Drawing.Point(15, 414);
            this.btmClearGsm.Name = "btmClearGsm";
            this.btmClearGsm.Size = new System.Drawing.Size(237, 24);
            this.btmClearGsm.TabIndex = 13;
            this.btmClearGsm.Text = "Clear all GSM list";
            this.btmClearGsm.Click += new System.EventHandler(this.btmClearGsm_Click);
            // 
            // btnGSMDeleteSelected
            // 
            this.btnGSMDeleteSelected.Enabled = false;
            this.btnGSMDeleteSelected.Location = new System.Drawing.Point(15, 382);
            this.btnGSMDeleteSelected.Name = "btnGSMDeleteSelected";
            this.btnGSMDeleteSelected.Size = new System.Drawing.Size(237, 24);
            this.btnGSMDeleteSelected.TabIndex = 12;
            this.btnGSMDeleteSelected.Text = "Delete selected GSM number";
            this.btnGSMDeleteSelected.Click += new System.EventHandler(this.btnGSMDeleteSelected_Click);
            // 
            // cmdAddGSM
            // 
            this.cmdAddGSM.BackColor = System.Drawing.SystemColors.Control;
            this.cmdAddGSM.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdAddGSM.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cmdAddGSM.Location = new System.Drawing.Point(231, 25);
            this.cmdAddGSM.Name = "cmdAddGSM";
            this.cmdAddGSM.Size = new System.Drawing.Size(24, 24);
            this.cmdAddGSM.TabIndex = 11;
            this.cmdAddGSM.Text = "+";
            this.cmdAddGSM.UseVisualStyleBackColor = false;
            this.cmdAddGSM.Click += new System.EventHandler(this.cmdAddGSM_Click);
            // 
            // txtNewGSM
            // 
            this.txtNewGSM.Location = new System.Drawing.Point(39, 28);
            this.txtNewGSM.Name = "txtNewGSM";
            this.txtNewGSM.Size = new System.Drawing.Size(192, 20);
            this.txtNewGSM.TabIndex = 10;
            this.txtNewGSM.Text = "+";
            this.txtNewGSM.TextChanged += new System.EventHandler(this.txtNewGSM_TextChanged);
            this.txtNewGSM.GotFocus += new System.EventHandler(this.txtNewGSM_GotFocus);
            this.txtNewGSM.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtNewGSM_KeyUp);
            // 
            // lstGSM
            // 
            this.lstGSM.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstGSM.Location = new System.Drawing.Point(15, 86);
            this.lstGSM.Name = "lstGSM";
            this.lstGSM.Size = new System.Drawing.Size(237, 290);
            this.lstGSM.TabIndex = 9;
            this.lstGSM.SelectedIndexChanged += new System.EventHandler(this.lstGSM_SelectedIndexChanged);
            // 
            // Label7
            // 
            this.Label7.Location = new System.Drawing.Point(275, 284);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(64, 16);
            this.Label7.TabIndex = 34;
            this.Label7.Text = "SMS Type";
            // 
            // cboType
            // 
            this.cboType.Location = new System.Drawing.Point(345, 281);
            this.cboType.Name = "cboType";
            this.cboType.Size = new System.Drawing.Size(112, 21);
            this.cboType.TabIndex = 33;
            this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
            // 
            // chkTest
            // 
            this.chkTest.Location = new System.Drawing.Point(273, 379);
            this.chkTest.Name = "chkTest";
            this.chkTest.Size = new System.Drawing.Size(56, 24);
            this.chkTest.TabIndex = 32;
            this.chkTest.Text = "TEST";
            this.chkTest.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkTest.CheckedChanged += new System.EventHandler(this.chkTest_CheckedChanged);
            // 
            // lblCredit
            // 
            this.lblCredit.Location = new System.Drawing.Point(385, 414);
            this.lblCredit.Name = "lblCredit";
            this.lblCredit.Size = new System.Drawing.Size(120, 24);
            this.lblCredit.TabIndex = 31;
            this.lblCredit.Text = "€ 0,00";
            this.lblCredit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnUpdateCredit
            // 
            this.btnUpdateCredit.Location = new System.Drawing.Point(273, 414);
            this.btnUpdateCredit.Name = "btnUpdateCredit";
            this.btnUpdateCredit.Size = new System.Drawing.Size(96, 24);
            this.btnUpdateCredit.TabIndex = 30;
            this.btnUpdateCredit.Text = "Update Credit";
            this.btnUpdateCredit.Click += new System.EventHandler(this.btnUpdateCredit_Click);
            // 
            // btnSend
            // 
            this.btnSend.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSend.Location = new System.Drawing.Point(345, 358);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(160, 40);
            this.btnSend.TabIndex = 29;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(321, 332);
            this.txtPassword.MaxLength = 16;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(184, 20);
            this.txtPassword.TabIndex = 28;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // Label6
            // 
            this.Label6.Location = new System.Drawing.Point(268, 335);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(112, 16);
            this.Label6.TabIndex = 27;
            this.Label6.Text = "Password";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(321, 310);
            this.txtUser.MaxLength = 16;
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(184, 20);
            this.txtUser.TabIndex = 26;
            this.txtUser.TextChanged += new System.EventHandler(this.txtUser_TextChanged);
            // 
            // Label5
            // 
            this.Label5.Location = new System.Drawing.Point(292, 313);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(118, 16);
            this.Label5.TabIndex = 25;
            this.Label5.Text = "User";
            // 
            // txtGateway
            // 
            this.txtGateway.Location = new System.Drawing.Point(422, 219);
            this.txtGateway.MaxLength = 2;
            this.txtGateway.Name = "txtGateway";
            this.txtGateway.Size = new System.Drawing.Size(35, 20);
            this.txtGateway.TabIndex = 23;
            this.txtGateway.Text = "0";
            this.txtGateway.TextChanged += new System.EventHandler(this.txtGateway_TextChanged);
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(419, 201);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(56, 16);
            this.Label4.TabIndex = 22;
            this.Label4.Text = "Gateway";
            // 
            // txtSMSMsg
            // 
            this.txtSMSMsg.Location = new System.Drawing.Point(273, 76);
            this.txtSMSMsg.MaxLength = 800;
            this.txtSMSMsg.Multiline = true;
            this.txtSMSMsg.Name = "txtSMSMsg";
            this.txtSMSMsg.Size = new System.Drawing.Size(232, 120);
            this.txtSMSMsg.TabIndex = 21;
            this.txtSMSMsg.TextChanged += new System.EventHandler(this.txtSMSMsg_TextChanged);
            this.txtSMSMsg.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtNewGSM_KeyUp);
            this.txtSMSMsg.LostFocus += new System.EventHandler(this.txtSMSMsg_LostFocus);
            // 
            // LabelSMS
            // 
            this.LabelSMS.Location = new System.Drawing.Point(270, 57);
            this.LabelSMS.Name = "LabelSMS";
            this.LabelSMS.Size = new System.Drawing.Size(235, 16);
            this.LabelSMS.TabIndex = 20;
            this.LabelSMS.Text = "SMS Message";
            // 
            // Label2
            // 
            this.Label2.Location = new System.Drawing.Point(270, 11);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(112, 16);
            this.Label2.TabIndex = 19;
            this.Label2.Text = "Sender";
            // 
            // txtSender
            // 
            this.txtSender.Location = new System.Drawing.Point(273, 30);
            this.txtSender.Name = "txtSender";
            this.txtSender.Size = new System.Drawing.Size(232, 20);
            this.txtSender.TabIndex = 18;
            this.txtSender.Leave += new System.EventHandler(this.txtSender_LostFocus);
            // 
            // btnAddType
            // 
            this.btnAddType.BackColor = System.Drawing.SystemColors.Control;
            this.btnAddType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.btnAddType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAddType.Location = new System.Drawing.Point(461, 282);
            this.btnAddType.Name = "btnAddType";
            this.btnAddType.Size = new System.Drawing.Size(20, 20);
            this.btnAddType.TabIndex = 24;
            this.btnAddType.Text = "+";
            this.btnAddType.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnAddType.UseVisualStyleBackColor = false;
            this.btnAddType.Click += new System.EventHandler(this.btnAddType_Click);
            // 
            // chkHTTPS
            // 
            this.chkHTTPS.AutoSize = true;
            this.chkHTTPS.Location = new System.Drawing.Point(273, 360);
            this.chkHTTPS.Name = "chkHTTPS";
            this.chkHTTPS.Size = new System.Drawing.Size(62, 17);
            this.chkHTTPS.TabIndex = 35;
            this.chkHTTPS.Text = "HTTPS";
            this.chkHTTPS.UseVisualStyleBackColor = true;
            this.chkHTTPS.CheckedChanged += new System.EventHandler(this.chkHTTPS_CheckedChanged);
            // 
            // checkBoxHQ
            // 
            this.checkBoxHQ.AutoSize = true;
            this.checkBoxHQ.Location = new System.Drawing.Point(273, 206);
            this.checkBoxHQ.Name = "checkBoxHQ";
            this.checkBoxHQ.Size = new System.Drawing.Size(107, 17);
            this.checkBoxHQ.TabIndex = 36;
            this.checkBoxHQ.Text = "High quality SMS";
            this.checkBoxHQ.UseVisualStyleBackColor = true;
            this.checkBoxHQ.CheckedChanged += new System.EventHandler(this.checkBoxHQ_CheckedChanged);
            // 
            // checkBoxMQ
            // 
            this.checkBoxMQ.AutoSize = true;
            this.checkBoxMQ.Location = new System.Drawing.Point(273, 223);
            this.checkBoxMQ.Name = "checkBoxMQ";
            this.checkBoxMQ.Size = new System.Drawing.Size(122, 17);
            this.checkBoxMQ.TabIndex = 37;
            this.checkBoxMQ.Text = "Medium quality SMS";
            this.checkBoxMQ.UseVisualStyleBackColor = true;
            this.checkBoxMQ.CheckedChanged += new System.EventHandler(this.checkBoxMQ_CheckedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(270, 252);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(105, 13);
            this.label9.TabIndex = 38;
            this.label9.Text = "Delivery check code";
            // 
            // textBoxDelivery
            // 
            this.textBoxDelivery.Location = new System.Drawing.Point(381, 249);
            this.textBoxDelivery.Name = "textBoxDelivery";
            this.textBoxDelivery.Size = new System.Drawing.Size(124, 20);
            this.textBoxDelivery.TabIndex = 39;
            this.textBoxDelivery.TextChanged += new System.EventHandler(this.textBoxDelivery_TextChenge);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(513, 451);
            this.Controls.Add(this.textBoxDelivery);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.checkBoxMQ);
            this.Controls.Add(this.checkBoxHQ);
            this.Controls.Add(this.chkHTTPS);
            this.Controls.Add(this.Label7);
            this.Controls.Add(this.cboType);
            this.Controls.Add(this.chkTest);
            this.Controls.Add(this.lblCredit);
            this.Controls.Add(this.btnUpdateCredit);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.txtGateway);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.txtSMSMsg);
            this.Controls.Add(this.LabelSMS);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.txtSender);
            this.Controls.Add(this.btnAddType);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.Label8);
            this.Controls.Add(this.btmClearGsm);
            this.Controls.Add(this.btnGSMDeleteSelected);
            this.Controls.Add(this.cmdAddGSM);
            this.Controls.Add(this.txtNewGSM);
            this.Controls.Add(this.lstGSM);
            this.Controls.Add(this.btnDelGSMNumber);
            this.Controls.Add(this.Label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "Using ElraNex  DLL with C#";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        /// <summary>
        /// Created in InitializeComponent; it owns timer1, so Dispose releases the timer through
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the combo's SelectedIndexChanged handler is
            // already wired and fires when PopulateSMSType selects the current type.
            PopulateSMSType();      
        }
        #region New GSM Number
        private void txtNewGSM_TextChanged(object sender, System.EventArgs e)
        {
            // The pattern accepts a plus followed by 10 to 15 digits. The length guard keeps
            // short, half-typed entries such as "+3912" from warning, so a warning appears only
            // once the text exceeds 10 characters and contains a non-digit or has more than 15
            // digits.
            if (!Regex.IsMatch(txtNewGSM.Text, "^\\+{1}\\d{10,15}$") & txtNewGSM.Text.Length > 10)
            {
                MessageBox.Show("Wrong GSM number.", "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }
        private void txtNewGSM_GotFocus(object sender, System.EventArgs e)
        {
            // Restores the leading plus when the box is empty, because the number pattern requires
            // it.
            if (txtNewGSM.Text.Trim() == "")
            {
                txtNewGSM.Text = "+";
                txtNewGSM.SelectionStart = txtNewGSM.Text.Length;
                txtNewGSM.SelectionLength = 1;
                txtNewGSM.Select();
            }
        }
        private void cmdAddGSM_Click(object sender, System.EventArgs e)
        {
            // Invalid numbers are ignored without a message; the TextChanged warning has already
            // flagged them.
            if (Regex.IsMatch(txtNewGSM.Text, "^\\+{1}\\d{10,15}$"))
            {
                mySMS.add_GSM(txtNewGSM.Text);
                // Rebuilds the list from mySMS so the display shows the library's list rather than
                // the typed text.
                Populate_list();
            }
        }
        #endregion
        #region List GSM List
        private void lstGSM_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, which disables deleting by index.
            if (lstGSM.SelectedIndex > -1)
                btnGSMDeleteSelected.Enabled = true;
            else
                btnGSMDeleteSelected.Enabled = false;
        }
        private void Clear_List()
        {
            lstGSM.Items.Clear();
            btmClearGsm.Enabled = false;
            btnGSMDeleteSelected.Enabled = false;
        }
        /// <summary>
        /// Clears the box and disables both buttons first, then re-enables "clear all" inside the
        /// loop, so it ends enabled only when at least one number was added. Delete-selected stays
        /// disabled because the rebuild drops the selection.
        /// </summary>
        private void Populate_list()
        {
            ArrayList mygsm;
            lstGSM.Items.Clear();
            btmClearGsm.Enabled = false;
            btnGSMDeleteSelected.Enabled = false;
            mygsm = mySMS.get_GSM;
            for (int i = 0; i <= mygsm.Count - 1; i++)
            {
                lstGSM.Items.Add(mygsm[i]);
                btmClearGsm.Enabled = true;
            }
        }
        private void btnDelGSMNumber_Click(object sender, System.EventArgs e)
        {
            // Removes by the text typed in the box, not by the list selection.
            mySMS.remove_GSM(txtNewGSM.Text);
            Populate_list();
        }
        private void btnGSMDeleteSelected_Click(object sender, System.EventArgs e)
        {
            // Passes the list position; this matches the library's index only because
            // Populate_list copies items in order.
            mySMS.remove_GSM(lstGSM.SelectedIndex);
            Populate_list();
        }
        private void btmClearGsm_Click(object sender, System.EventArgs e)
        {
            mySMS.clear_GSM();
            Clear_List();
        }
        #endregion
        private void txtSender_LostFocus(object sender, System.EventArgs e)
        {
            // The setter may store a different value than it was given, so the check below
            // compares the box with what was actually kept.
            mySMS.Sender = txtSender.Text.Trim();
            if (txtSender.Text != mySMS.Sender)
            {
                //show to user changed sender
                txtSender.Text = mySMS.Sender;
                MessageBox.Show("The sender you type is changed!", "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                //select sender name so that user can changed it again.
                txtSender.SelectionStart = txtSender.Text.Length;
                txtSender.SelectionLength = 1;
                txtSender.Select();
                txtSender.Focus();
            }
        }
        /// <summary>
        /// Runs the same update as TextChanged when focus leaves, so the counter label is refreshed
        /// with the final text.
        /// </summary>
        private void txtSMSMsg_LostFocus(object sender, System.EventArgs e)
        {
            try
            {
                mySMS.SMS_Message = txtSMSMsg.Text;
                // The label shows the message count, the characters used and the maximum the
                // library reports.
                LabelSMS.Text = "SMS Message " + mySMS.SMS_COUNT.ToString() + "   Chars " + mySMS.SMS_CHARS_COUNT.ToString() + "/" + mySMS.SMS_MAX_CAHRS.ToString();
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                // Reverts the box to the last message the library accepted and places the caret at
                // its end.
                txtSMSMsg.Text = mySMS.SMS_Message;
                txtSMSMsg.SelectionStart = txtSMSMsg.Text.Length;
                txtSMSMsg.SelectionLength = 1;
                txtSMSMsg.Select();
                txtSMSMsg.Focus();
            }
        }
        /// <summary>
        /// Pushes every edit to mySMS so the counter label updates while typing; a rejected edit is
        /// rolled back in the catch block.
        /// </summary>
        private void txtSMSMsg_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                mySMS.SMS_Message = txtSMSMsg.Text;
                LabelSMS.Text = "SMS Message " + mySMS.SMS_COUNT.ToString() + "   Chars " + mySMS.SMS_CHARS_COUNT.ToString() + "/" + mySMS.SMS_MAX_CAHRS.ToString();
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                txtSMSMsg.Text = mySMS.SMS_Message;
                txtSMSMsg.SelectionStart = txtSMSMsg.Text.Length;
                txtSMSMsg.SelectionLength = 1;
                txtSMSMsg.Select();
                txtSMSMsg.Focus();
            }
        }
        private void txtGateway_TextChanged(object sender, System.EventArgs e)
        {
            int my_gateway = 0;
            try
            {
                // Example: "7" gives gateway 7; any value above 100 is replaced by 0 before
                // assignment.
                my_gateway = Convert.ToInt32(txtGateway.Text.Trim());
                if (my_gateway > 100)
                    my_gateway = 0;
                mySMS.Gateway = my_gateway;
                // The gateway may change the library's quality flags, so the checkboxes are
                // resynced from mySMS.
                SetQuality();
            }
            catch
            {
                // On a parse failure, keeps only the last character or falls back to "0". Example:
                // "4x" becomes "x", which fires this handler again, fails again and, now one
                // character long, becomes "0".
                if (txtGateway.TextLength > 1)
                    txtGateway.Text = txtGateway.Text.Substring(txtGateway.TextLength - 1, 1);
                else
                    txtGateway.Text = "0";
            }
        }
        private void txtUser_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // A rejected user name throws; the catch restores the last value the library
                // accepted.
                mySMS.User = txtUser.Text;
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                txtUser.Text = mySMS.User;
                txtUser.SelectionStart = txtUser.Text.Length;
                txtUser.SelectionLength = 1;
                txtUser.Select();
                txtUser.Focus();
            }
        }
        private void txtPassword_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Handled the same way as the user name, restoring the stored password if the
                // setter throws.
                mySMS.Password = txtPassword.Text;
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                txtPassword.Text = mySMS.Password;
                txtPassword.SelectionStart = txtPassword.Text.Length;
                txtPassword.SelectionLength = 1;
                txtPassword.Select();
                txtPassword.Focus();
            }
        }
        private void btnSend_Click(object sender, System.EventArgs e)
        {
            bool blnSend;
            string my_err;
            int c;
            try
            {
                //Send SMS
                blnSend = mySMS.Send();
                if (blnSend)
                {
                    //sending succesfull
                    MessageBox.Show("Message delivery succesfull", "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }
                else
                {
                    // Error code 5 is the case this handler treats as some recipients failing; the
                    // other codes show ERR_DESCRIPTION instead.
                    if (mySMS.ERR_CODE == 5)
                    {
                        //some GSM was not send
                        my_err = "";
                        // Collects only the responses containing "-Err", one per line. Example:
                        // responses "-Err a", "+OK", "-Err b" produce "-Err a\n-Err b".
                        for (c = 0; c <= mySMS.get_Responses.Count - 1; c++)
                        {
                            if (mySMS.get_Responses[c].ToString().Contains("-Err"))
                            {
                                if (my_err != "") my_err = my_err + "\n";
                                my_err = my_err + mySMS.get_Responses[c];
                            }
                        }
                        MessageBox.Show(my_err, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                    else
                    {
                        MessageBox.Show(mySMS.ERR_DESCRIPTION, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            //Start Timer to check credit
            timer1.Enabled = true;
        }

        private void txtNewGSM_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Also attached to txtSMSMsg's KeyUp, but it always reads txtNewGSM, so Enter in
            // either box adds the typed number if it matches the pattern.
            if (e.KeyCode == Keys.Return)
            {
                if (Regex.IsMatch(txtNewGSM.Text, "^\\+{1}\\d{10,15}$"))
                {
                    mySMS.add_GSM(txtNewGSM.Text);
                    Populate_list();
                }
            }
        }

        private void btnUpdateCredit_Click(object sender, System.EventArgs e)
        {
            // Both fields need at least 4 characters before the library is asked for the credit.
            if (txtUser.Text.Length > 3 & txtPassword.Text.Length > 3)
            {
                lblCredit.Text = mySMS.get_Credit;
            }
            else
            {
                MessageBox.Show("Please type your User and Password.", "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled first so the tick acts only once.
            timer1.Enabled = false;
            lblCredit.Text = mySMS.get_Credit;
        }

        /// <summary>
        /// Keeps the button caption in step with the library's test flag.
        /// </summary>
        private void chkTest_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkTest.Checked)
            {
                btnSend.Text = "Send test";
                mySMS.Test = true;
            }
            else
            {
                btnSend.Text = "Send";
                mySMS.Test = false;
            }
        }
        #region SMS type
        private void PopulateSMSType()
        {
            //first clear all list
            cboType.Items.Clear();
            //Now populate with other file types
            int c;
            // Fills the combo from the library's list of types, then selects the current one.
            for (c = 0; c <= mySMS.SMS_Type.arrayList_Type.Count - 1; c++)
            {
                cboType.Items.Add(mySMS.SMS_Type.arrayList_Type[c]);
            }
            // FindString does a case-insensitive prefix search and returns -1 when nothing
            // matches, which leaves the combo with no selection.
            c = cboType.FindString(mySMS.SMS_Type.Type);
            cboType.SelectedIndex = c;
        }

        private void cboType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Errors are swallowed here; the reselect below reverts the combo to whatever type
                // mySMS still holds.
                mySMS.SMS_Type.add_set_Type(cboType.Text);
            }
            catch
            { }
            int c;
            // Setting SelectedIndex to the index it already has does not raise this event again,
            // so the reselect does not loop.
            c = cboType.FindString(mySMS.SMS_Type.Type);
            cboType.SelectedIndex = c;
        }

        private void btnAddType_Click(object sender, System.EventArgs e)
        {
            int finds;
            // Answering No leaves the type list unchanged.
            if (MessageBox.Show("Sending particular file type extension need to be agreed by IxriNix servers.\nContact our technical staff for additional information.\nContinue to add new file extension type?", "ElraNex DLL", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            try
            {
                mySMS.SMS_Type.add_set_Type(cboType.Text);
                finds = cboType.FindString(mySMS.SMS_Type.Type);
                // Adds the typed text only when no existing entry starts with the stored type.
                if (finds < 0)
                    cboType.Items.Add(cboType.Text);
                finds = cboType.FindString(mySMS.SMS_Type.Type);
                cboType.SelectedIndex = finds;

            }
            catch (Exception Err)
            {
                MessageBox.Show(Err.Message, "ElraNex DLL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            // Runs even after an error, rebuilding the combo from the library's list so it matches
            // mySMS.
            PopulateSMSType();
        }
        #endregion

        #region browse number file
        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            if (OFD1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            string filename = OFD1.FileName;
            FileStream fstream = File.OpenRead(filename);
            byte[] arrbyte = new byte[1024];
            UTF8Encoding temp = new UTF8Encoding(true);
            string content = "";
            int read;
            // Reads in 1024-byte chunks, decoding each chunk as UTF-8 and appending it to the
            // content string.
            while ((read = fstream.Read(arrbyte, 0, arrbyte.Length)) > 0)
            {
                content = content + temp.GetString(arrbyte, 0, read);
            }
            fstream.Close();
            string[] sep = { "\n" };
            // Splits on line feeds and drops empty lines; the Trim below removes any carriage
            // return left from CRLF line endings.
            string[] arr = content.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            int i;
            for (i = 0; i <= arr.Length - 1; i++)
            {
                arr[i] = arr[i].Trim();
                // Strips NUL characters before the number pattern is checked.
                arr[i] = arr[i].Replace("\0", "");
                if (Regex.IsMatch(arr[i], "^\\+{1}\\d{10,15}$"))
                {
                    mySMS.add_GSM(arr[i]);
                    // The list is rebuilt after each valid number, so lines that fail the pattern
                    // are skipped without any message.
                    Populate_list();
                }
            }
        }
        #endregion

        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Shows the library's current secure-send setting; this raises CheckedChanged, which
            // writes the same value back.
            chkHTTPS.Checked = mySMS.Secure_Send;
        }

        private void chkHTTPS_CheckedChanged(object sender, EventArgs e)
        {
            mySMS.Secure_Send = chkHTTPS.Checked;
        }

        private void checkBoxHQ_CheckedChanged(object sender, EventArgs e)
        {
            mySMS.QUALITY_HIGH = checkBoxHQ.Checked;
            // The quality choice can change the gateway, so the text box is refreshed. That fires
            // txtGateway_TextChanged, which resyncs both checkboxes from mySMS.
            txtGateway.Text = mySMS.Gateway.ToString();
        }

        private void checkBoxMQ_CheckedChanged(object sender, EventArgs e)
        {
            mySMS.QUALITY_MEDIUM = checkBoxMQ.Checked;
            // Same loop as the high-quality box: quality, then gateway text, then both checkboxes
            // read back from the library.
            txtGateway.Text = mySMS.Gateway.ToString();
        }

        /// <summary>
        /// Assigning Checked raises CheckedChanged only when the value actually changes, so this
        /// stops the checkbox and gateway updates once they agree.
        /// </summary>
        private void SetQuality()
        {
            checkBoxHQ.Checked = mySMS.QUALITY_HIGH;
            checkBoxMQ.Checked = mySMS.QUALITY_MEDIUM;
        }

        private void textBoxDelivery_TextChenge(object sender, EventArgs e)
        {
            // Assigned on every keystroke, so mySMS always holds the current text of the box.
            mySMS.SMS_DELIVERY = textBoxDelivery.Text;
        }
    }
}
