/*
 * A Windows form that runs device jobs from button clicks. The enrol button reads the address,
 * port and node on the UI thread, then starts a background thread. That thread fills in the chosen
 * device object and calls its socket or channel enrol method. Progress and errors from both enrol
 * classes reach lblStatus through one shared handler, and the button is enabled again when the
 * thread ends. Each FV-100 button builds a Camellia key table from the 32-digit hex key, opens a
 * fresh raw TCP channel, sends one command chosen by which button was clicked, closes the channel
 * and shows the result.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using CommLibrary;
using SDKLibrary.CommunicateTools;

namespace ZALRARIO
{
    /// <summary>
    /// Main window: enrols two fingerprints on an FM-800 or an HTA-860FP reader, through a
    /// channel (doEnrollBy800P) or the socket API (doEnrollBy800), and shows each step; drives
    /// an FV-100 finger-vein reader.
    /// </summary>
    public partial class frmZALRARIO : Form
    {
        // One device object per kind for the window's life: the socket mode keeps its handle
        // between runs.
        private readonly ClassFM800 _FM800 = new ClassFM800();
        private readonly ClassHTA860FP _HTA860FP = new ClassHTA860FP();
        private readonly ExampleDataHandler _Handler = new ExampleDataHandler();
        private readonly ClassFV100 _FV100 = new ClassFV100();

        // Camellia-128: a 16-byte key (32 hex digits) and its 272-byte key table
        private const int FV_KEY_BITS = 128;
        private const int FV_KEY_TABLE_SIZE = 272;
        // LED data and buzzer pattern the FV-100 buttons send
        private static readonly byte[] FV_LED_DATA = { 0x01 };
        private const byte FV_BUZZER_PATTERN = 0x01;
        private const byte FV_BUZZER_COUNT = 0x02;

        public frmZALRARIO()
        {
            InitializeComponent();
            AppLang.getNames(this, clHEFSInfo.sHEFSLanguage);

            // Index 0 is the FM-800 (see btnEnroll_Click), so selecting it here means a device is
            // always chosen before the first click.
            cboDevice.SelectedIndex = 0;
            // Both enrol classes below report through this one handler, so their progress text and
            // any exception text share the status label.
            _Handler.workedLabel = lblStatus;
            // Subscribed once, in the constructor: each further += would add another delegate and
            // show every message again.
            _FM800.onRecvStrCallback += _Handler.HandleData;
            _HTA860FP.onRecvStrCallback += _Handler.HandleData;
        }

        private void btnEnroll_Click(object sender, EventArgs e)
        {
            string address = txtAddress.Text.Trim();
            int port, node;
            // If either number fails to parse, for example port "40a1", the method returns before
            // the button is disabled and before any thread starts; the address is only trimmed,
            // not checked.
            if (!int.TryParse(txtPort.Text, out port) || !int.TryParse(txtNode.Text, out node))
            {
                lblStatus.Text = AppLang.GetText("msg002");
                return;
            }
            // Control values are copied here on the UI thread because the worker must not read
            // controls; the lambda captures these copies.
            bool fm800 = cboDevice.SelectedIndex == 0;
            bool socket = rdoSocket.Checked;

            // Disabled so a second click cannot start an enrolment on the same device object while
            // one is running; Enroll's finally enables it again.
            btnEnroll.Enabled = false;
            Thread worker = new Thread(() => Enroll(fm800, socket, address, port, node));
            // A background thread does not keep the process alive after the window closes.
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
                    // The shared object gets the current settings on every run, before the enrol
                    // call reads them.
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
                // The message goes to the same handler as progress, so a failure shows in the
                // label instead of ending the thread unhandled.
                _Handler.HandleData(ex.Message);
            }
            finally
            {
                // BeginInvoke posts the re-enable to the UI thread without making the worker wait,
                // and it runs after both success and failure.
                BeginInvoke((MethodInvoker)delegate { btnEnroll.Enabled = true; });
            }
        }
    
        /// <summary>
        /// One FV-100 command on a raw channel; the result lands in the status label.
        /// </summary>
        private void btnFV_Click(object sender, EventArgs e)
        {
            string result;
            try
            {
                // Exactly 32 hex digits give the 16 bytes the 128-bit key needs; 31 digits, or a
                // non-hex character, throws with the key label's text as the message, shown below
                // as the result.
                if (txtKey.Text.Length != 32 || !CommMsg.isCheckHex(txtKey.Text))
                {
                    throw new FormatException(lblKey.Text);
                }
                byte[] keyTable = new byte[FV_KEY_TABLE_SIZE];
                // Camellia_Ekeygen fills the 272-byte table from the key bytes, and every FV-100
                // command below is passed that table.
                ClassFV100.Camellia_Ekeygen(FV_KEY_BITS, CommMsg.HexStrToBytes(txtKey.Text), keyTable);
                // int.Parse throws on a bad port, and the catch below reports it; a new channel is
                // made for each click.
                CRawTcpCommunicate channel = new CRawTcpCommunicate(txtFVAddress.Text.Trim(), int.Parse(txtFVPort.Text));
                try
                {
                    result = RunFV(sender, channel, keyTable);
                }
                finally
                {
                    // Runs even when RunFV throws, so the channel is closed whichever way the
                    // command ends.
                    channel.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a master-key file that cannot be read, becomes the result
                // text.
                result = ex.Message;
            }
            // For example, the clicked button's caption, a colon and "ok" or "failed".
            lblStatus.Text = ((Control)sender).Text + ": " + result;
        }

        private string RunFV(object sender, ICommunicate channel, byte[] keyTable)
        {
            bool done;
            // Branches on the button that raised the click; a sender matched by none of the tests
            // takes the buzzer branch.
            if (sender == btnFVInit)
            {
                // The master key is read whole from the file path typed in txtMasterKey.
                done = _FV100.doInit(channel, File.ReadAllBytes(txtMasterKey.Text), keyTable);
            }
            else if (sender == btnFVEnroll)
            {
                int level = 0;
                // level starts at 0 and is passed by ref; its value after the call is shown
                // together with the template size.
                byte[] template = _FV100.doEnroll(channel, keyTable, ref level);
                // An empty template counts as a failure.
                if (template.Length > 0)
                {
                    return string.Format("{0} bytes, level {1}", template.Length, level);
                }
                done = false;
            }
            else if (sender == btnFVReset)
            {
                done = _FV100.doReset(channel, keyTable);
            }
            else if (sender == btnFVLed)
            {
                // Sends the whole one-byte LED array with its length.
                done = _FV100.doSetLED(channel, keyTable, FV_LED_DATA, FV_LED_DATA.Length);
            }
            else if (sender == btnFVTouch)
            {
                // The touch sensor gives its own text in place of ok or failed.
                return _FV100.doGetTouchSensor(channel, keyTable) ? "touched" : "not touched";
            }
            else
            {
                done = _FV100.doBuzzer(channel, keyTable, FV_BUZZER_PATTERN, FV_BUZZER_COUNT);
            }
            return done ? "ok" : "failed";
        }
    }
}
