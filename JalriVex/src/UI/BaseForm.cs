using JalriVex.Common;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// Base of the program's dialogs: passes its messages on to whoever shows the status bar.
    /// </summary>
    public class BaseForm : Form, IEMessage
    {
        public event HandlerMessage eStatusBarMessage;

        public void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }
    }
}
