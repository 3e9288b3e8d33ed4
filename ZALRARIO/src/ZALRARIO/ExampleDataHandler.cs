using System.Net.Sockets;
using com.draromex.Common;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace ZALRARIO
{
    class ExampleDataHandler : IDataHandler
    {
        public Label workedLabel = null;
        #region IDataHandler Members

        delegate void SetTextCallback(string str);
        /// <summary>
        /// workedLabel must be assigned before the first call. Off the UI thread, this re-enters
        /// itself through Invoke, which blocks until the label is updated.
        /// </summary>
        public void HandleData(string str)
        {
            // InvokeRequired required compares the thread ID of the 
            // calling thread to the thread ID of the creating thread. 
            // If these threads are different, it returns true. 
            if (workedLabel.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(HandleData);
                workedLabel.Invoke(d, new object[] { str });
            }
            else
            {
                workedLabel.Text = str;
            }
        }

        #endregion
    }
}
