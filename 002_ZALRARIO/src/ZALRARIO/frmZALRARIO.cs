using System;
using System.Threading;
using System.Windows.Forms;

namespace ZALRARIO
{
    /// <summary>
    /// Main window: enrols two fingerprints on an FM-800 or an HTA-860FP reader, through a
    /// channel (doEnrollBy800P) or the socket API (doEnrollBy800), and shows each step.
    /// </summary>
    public partial class frmZALRARIO : Form
    {
        // One device object per kind for the window's life: the socket mode keeps its handle
        // between runs.
        private readonly ClassFM800 _FM800 = new ClassFM800();
        private readonly ClassHTA860FP _HTA860FP = new ClassHTA860FP();
        private readonly ExampleDataHandler _Handler = new ExampleDataHandler();

        public frmZALRARIO()
        {
            InitializeComponent();
            AppLang.getNames(this, clHEFSInfo.sHEFSLanguage);

            cboDevice.SelectedIndex = 0;
            _Handler.workedLabel = lblStatus;
            _FM800.onRecvStrCallback += _Handler.HandleData;
            _HTA860FP.onRecvStrCallback += _Handler.HandleData;
        }

        private void btnEnroll_Click(object sender, EventArgs e)
        {
            string address = txtAddress.Text.Trim();
            int port, node;
            if (!int.TryParse(txtPort.Text, out port) || !int.TryParse(txtNode.Text, out node))
            {
                lblStatus.Text = AppLang.GetText("msg002");
                return;
            }
            bool fm800 = cboDevice.SelectedIndex == 0;
            bool socket = rdoSocket.Checked;

            btnEnroll.Enabled = false;
            Thread worker = new Thread(() => Enroll(fm800, socket, address, port, node));
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Runs off the UI thread; progress and the exception's text reach the label through the
        /// data handler.
        /// </summary>
        private void Enroll(bool fm800, bool socket, string address, int port, int node)
        {
            try
            {
                if (fm800)
                {
                    _FM800.Address = address;
                    _FM800.AddressExt = port;
                    _FM800.Nodeid = node;
                    if (socket) _FM800.doEnrollBy800(); else _FM800.doEnrollBy800P();
                }
                else
                {
                    _HTA860FP.Address = address;
                    _HTA860FP.AddressExt = port;
                    _HTA860FP.Nodeid = node;
                    if (socket) _HTA860FP.doEnrollBy800(); else _HTA860FP.doEnrollBy800P();
                }
            }
            catch (Exception ex)
            {
                _Handler.HandleData(ex.Message);
            }
            finally
            {
                BeginInvoke((MethodInvoker)delegate { btnEnroll.Enabled = true; });
            }
        }
    }
}
