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
            this.lblStatus.Size = new System.Drawing.Size(400, 40);
            //
            // frmZALRARIO
            //
            this.ClientSize = new System.Drawing.Size(424, 230);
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
            this.Name = "frmZALRARIO";
            this.Text = "frmZALRARIO";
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
    }
}
