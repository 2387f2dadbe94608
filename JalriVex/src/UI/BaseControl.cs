using JalriVex.Common;
using JalriVex.Lang;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// Base of the program's user controls. The name is the language resource its captions come
    /// from; messages go on through eStatusBarMessage.
    /// </summary>
    public class BaseControl : UserControl, IEMessage
    {
        private readonly string resourceName;

        public BaseControl() : this("UI")
        {
        }

        public BaseControl(string resourceName)
        {
            this.resourceName = resourceName;
        }

        public virtual int folderId { get; set; }

        public event HandlerMessage eStatusBarMessage;

        public void eMessage(string message, int incrementProgressBar = 0, int initProgressBar = 0)
        {
            eStatusBarMessage?.Invoke(message, incrementProgressBar, initProgressBar);
        }

        /// <summary>
        /// Sets the captions in the current language.
        /// </summary>
        internal virtual void translations()
        {
        }

        protected string translation(string key)
        {
            return key.getTranslation("UI", resourceName);
        }
    }
}
