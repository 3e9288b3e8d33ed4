namespace ZALRARIO
{
    partial class frmZALRARIO
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblAddress = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblNode = new System.Windows.Forms.Label();
            this.txtNode = new System.Windows.Forms.TextBox();
            this.lblDevice = new System.Windows.Forms.Label();
            this.cboDevice = new System.Windows.Forms.ComboBox();
            this.rdoChannel = new System.Windows.Forms.RadioButton();
            this.rdoSocket = new System.Windows.Forms.RadioButton();
            this.btnEnroll = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.grpFV100 = new System.Windows.Forms.GroupBox();
            this.lblFVAddress = new System.Windows.Forms.Label();
            this.txtFVAddress = new System.Windows.Forms.TextBox();
            this.lblFVPort = new System.Windows.Forms.Label();
            this.txtFVPort = new System.Windows.Forms.TextBox();
            this.lblKey = new System.Windows.Forms.Label();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.lblMasterKey = new System.Windows.Forms.Label();
            this.txtMasterKey = new System.Windows.Forms.TextBox();
            this.btnFVInit = new System.Windows.Forms.Button();
            this.btnFVEnroll = new System.Windows.Forms.Button();
            this.btnFVReset = new System.Windows.Forms.Button();
            this.btnFVLed = new System.Windows.Forms.Button();
            this.btnFVTouch = new System.Windows.Forms.Button();
            this.btnFVBuzzer = new System.Windows.Forms.Button();
            this.grpFV100.SuspendLayout();
            this.SuspendLayout();
            //
            // lblAddress
            //
            this.lblAddress.Location = new System.Drawing.Point(12, 15);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(90, 20);
            this.lblAddress.Text = "Address";
            //
            // txtAddress
            //
            this.txtAddress.Location = new System.Drawing.Point(108, 12);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(150, 20);
            this.txtAddress.Text = "127.0.0.1";
            //
            // lblPort
            //
            this.lblPort.Location = new System.Drawing.Point(12, 41);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(90, 20);
            this.lblPort.Text = "Port";
            //
            // txtPort
            //
            this.txtPort.Location = new System.Drawing.Point(108, 38);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(60, 20);
            this.txtPort.Text = "4001";
            //
            // lblNode
            //
            this.lblNode.Location = new System.Drawing.Point(12, 67);
            this.lblNode.Name = "lblNode";
            this.lblNode.Size = new System.Drawing.Size(90, 20);
            this.lblNode.Text = "Node ID";
            //
            // txtNode
            //
            this.txtNode.Location = new System.Drawing.Point(108, 64);
            this.txtNode.Name = "txtNode";
            this.txtNode.Size = new System.Drawing.Size(60, 20);
            this.txtNode.Text = "1";
            //
            // lblDevice
            //
            this.lblDevice.Location = new System.Drawing.Point(12, 93);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(90, 20);
            this.lblDevice.Text = "Device";
            //
            // cboDevice
            //
            this.cboDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDevice.Items.AddRange(new object[] { "FM-800", "HTA-860FP" });
            this.cboDevice.Location = new System.Drawing.Point(108, 90);
            this.cboDevice.Name = "cboDevice";
            this.cboDevice.Size = new System.Drawing.Size(150, 21);
            //
            // rdoChannel
            //
            this.rdoChannel.Checked = true;
            this.rdoChannel.Location = new System.Drawing.Point(108, 117);
            this.rdoChannel.Name = "rdoChannel";
            this.rdoChannel.Size = new System.Drawing.Size(80, 20);
            this.rdoChannel.Text = "Channel";
            //
            // rdoSocket
            //
            this.rdoSocket.Location = new System.Drawing.Point(194, 117);
            this.rdoSocket.Name = "rdoSocket";
            this.rdoSocket.Size = new System.Drawing.Size(80, 20);
            this.rdoSocket.Text = "Socket";
            //
            // btnEnroll
            //
            this.btnEnroll.Location = new System.Drawing.Point(108, 143);
            this.btnEnroll.Name = "btnEnroll";
            this.btnEnroll.Size = new System.Drawing.Size(90, 25);
            this.btnEnroll.Text = "Enrol";
            this.btnEnroll.Click += new System.EventHandler(this.btnEnroll_Click);
            //
            // lblStatus
            //
            this.lblStatus.Location = new System.Drawing.Point(12, 178);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(680, 40);
            //
            // grpFV100
            //
            this.grpFV100.Controls.Add(this.lblFVAddress);
            this.grpFV100.Controls.Add(this.txtFVAddress);
            this.grpFV100.Controls.Add(this.lblFVPort);
            this.grpFV100.Controls.Add(this.txtFVPort);
            this.grpFV100.Controls.Add(this.lblKey);
            this.grpFV100.Controls.Add(this.txtKey);
            this.grpFV100.Controls.Add(this.lblMasterKey);
            this.grpFV100.Controls.Add(this.txtMasterKey);
            this.grpFV100.Controls.Add(this.btnFVInit);
            this.grpFV100.Controls.Add(this.btnFVEnroll);
            this.grpFV100.Controls.Add(this.btnFVReset);
            this.grpFV100.Controls.Add(this.btnFVLed);
            this.grpFV100.Controls.Add(this.btnFVTouch);
            this.grpFV100.Controls.Add(this.btnFVBuzzer);
            this.grpFV100.Location = new System.Drawing.Point(300, 4);
            this.grpFV100.Name = "grpFV100";
            this.grpFV100.Size = new System.Drawing.Size(390, 170);
            this.grpFV100.Text = "FV-100";
            //
            // lblFVAddress
            //
            this.lblFVAddress.Location = new System.Drawing.Point(8, 20);
            this.lblFVAddress.Name = "lblFVAddress";
            this.lblFVAddress.Size = new System.Drawing.Size(100, 20);
            this.lblFVAddress.Text = "Address";
            //
            // txtFVAddress
            //
            this.txtFVAddress.Location = new System.Drawing.Point(112, 17);
            this.txtFVAddress.Name = "txtFVAddress";
            this.txtFVAddress.Size = new System.Drawing.Size(150, 20);
            this.txtFVAddress.Text = "127.0.0.1";
            //
            // lblFVPort
            //
            this.lblFVPort.Location = new System.Drawing.Point(8, 46);
            this.lblFVPort.Name = "lblFVPort";
            this.lblFVPort.Size = new System.Drawing.Size(100, 20);
            this.lblFVPort.Text = "Port";
            //
            // txtFVPort
            //
            this.txtFVPort.Location = new System.Drawing.Point(112, 43);
            this.txtFVPort.Name = "txtFVPort";
            this.txtFVPort.Size = new System.Drawing.Size(60, 20);
            this.txtFVPort.Text = "4002";
            //
            // lblKey
            //
            this.lblKey.Location = new System.Drawing.Point(8, 72);
            this.lblKey.Name = "lblKey";
            this.lblKey.Size = new System.Drawing.Size(100, 20);
            this.lblKey.Text = "Key";
            //
            // txtKey
            //
            this.txtKey.Location = new System.Drawing.Point(112, 69);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size(270, 20);
            //
            // lblMasterKey
            //
            this.lblMasterKey.Location = new System.Drawing.Point(8, 98);
            this.lblMasterKey.Name = "lblMasterKey";
            this.lblMasterKey.Size = new System.Drawing.Size(100, 20);
            this.lblMasterKey.Text = "Master key file";
            //
            // txtMasterKey
            //
            this.txtMasterKey.Location = new System.Drawing.Point(112, 95);
            this.txtMasterKey.Name = "txtMasterKey";
            this.txtMasterKey.Size = new System.Drawing.Size(270, 20);
            //
            // btnFVInit
            //
            this.btnFVInit.Location = new System.Drawing.Point(8, 128);
            this.btnFVInit.Name = "btnFVInit";
            this.btnFVInit.Size = new System.Drawing.Size(56, 25);
            this.btnFVInit.Text = "Init";
            this.btnFVInit.Click += new System.EventHandler(this.btnFV_Click);
            //
            // btnFVEnroll
            //
            this.btnFVEnroll.Location = new System.Drawing.Point(70, 128);
            this.btnFVEnroll.Name = "btnFVEnroll";
            this.btnFVEnroll.Size = new System.Drawing.Size(56, 25);
            this.btnFVEnroll.Text = "Enrol";
            this.btnFVEnroll.Click += new System.EventHandler(this.btnFV_Click);
            //
            // btnFVReset
            //
            this.btnFVReset.Location = new System.Drawing.Point(132, 128);
            this.btnFVReset.Name = "btnFVReset";
            this.btnFVReset.Size = new System.Drawing.Size(56, 25);
            this.btnFVReset.Text = "Reset";
            this.btnFVReset.Click += new System.EventHandler(this.btnFV_Click);
            //
            // btnFVLed
            //
            this.btnFVLed.Location = new System.Drawing.Point(194, 128);
            this.btnFVLed.Name = "btnFVLed";
            this.btnFVLed.Size = new System.Drawing.Size(56, 25);
            this.btnFVLed.Text = "LED";
            this.btnFVLed.Click += new System.EventHandler(this.btnFV_Click);
            //
            // btnFVTouch
            //
            this.btnFVTouch.Location = new System.Drawing.Point(256, 128);
            this.btnFVTouch.Name = "btnFVTouch";
            this.btnFVTouch.Size = new System.Drawing.Size(56, 25);
            this.btnFVTouch.Text = "Touch";
            this.btnFVTouch.Click += new System.EventHandler(this.btnFV_Click);
            //
            // btnFVBuzzer
            //
            this.btnFVBuzzer.Location = new System.Drawing.Point(318, 128);
            this.btnFVBuzzer.Name = "btnFVBuzzer";
            this.btnFVBuzzer.Size = new System.Drawing.Size(64, 25);
            this.btnFVBuzzer.Text = "Buzzer";
            this.btnFVBuzzer.Click += new System.EventHandler(this.btnFV_Click);
            //
            // frmZALRARIO
            //
            this.ClientSize = new System.Drawing.Size(700, 230);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.lblNode);
            this.Controls.Add(this.txtNode);
            this.Controls.Add(this.lblDevice);
            this.Controls.Add(this.cboDevice);
            this.Controls.Add(this.rdoChannel);
            this.Controls.Add(this.rdoSocket);
            this.Controls.Add(this.btnEnroll);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.grpFV100);
            this.Name = "frmZALRARIO";
            this.Text = "frmZALRARIO";
            this.grpFV100.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label lblNode;
        private System.Windows.Forms.TextBox txtNode;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.ComboBox cboDevice;
        private System.Windows.Forms.RadioButton rdoChannel;
        private System.Windows.Forms.RadioButton rdoSocket;
        private System.Windows.Forms.Button btnEnroll;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.GroupBox grpFV100;
        private System.Windows.Forms.Label lblFVAddress;
        private System.Windows.Forms.TextBox txtFVAddress;
        private System.Windows.Forms.Label lblFVPort;
        private System.Windows.Forms.TextBox txtFVPort;
        private System.Windows.Forms.Label lblKey;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.Label lblMasterKey;
        private System.Windows.Forms.TextBox txtMasterKey;
        private System.Windows.Forms.Button btnFVInit;
        private System.Windows.Forms.Button btnFVEnroll;
        private System.Windows.Forms.Button btnFVReset;
        private System.Windows.Forms.Button btnFVLed;
        private System.Windows.Forms.Button btnFVTouch;
        private System.Windows.Forms.Button btnFVBuzzer;
    }
}
