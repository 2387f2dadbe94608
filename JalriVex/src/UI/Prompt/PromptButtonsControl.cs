using System;
using System.Windows.Forms;

namespace JalriVex.UI.Prompt
{
    /// <summary>
    /// A prompt control with OK and Cancel under its content. OK asks the host to close only when
    /// confirm() agrees, so a refused value keeps the dialog open; Cancel closes the dialog and
    /// confirms nothing.
    /// </summary>
    public class PromptButtonsControl : BaseControl, IPromptControl
    {
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };

        public event EventHandler OnCloseRequested;
        public Button AcceptButton { get; } = new Button();
        public Button CancelButton { get; } = new Button { DialogResult = DialogResult.Cancel };
        public bool IsValidAndConfirmed { get; private set; }

        public PromptButtonsControl()
        {
            buttons.Controls.Add(CancelButton);
            buttons.Controls.Add(AcceptButton);
            Controls.Add(buttons);
            AcceptButton.Click += (sender, e) =>
            {
                IsValidAndConfirmed = confirm();
                if (IsValidAndConfirmed)
                    OnCloseRequested?.Invoke(this, EventArgs.Empty);
            };
            translations();
        }

        internal override void translations()
        {
            AcceptButton.Text = translation("OK");
            CancelButton.Text = translation("Cancel");
        }

        public virtual void getReady()
        {
        }

        /// <summary>
        /// Runs on OK; false keeps the dialog open.
        /// </summary>
        protected virtual bool confirm()
        {
            return true;
        }

        /// <summary>
        /// The content fills what the buttons leave.
        /// </summary>
        protected void addContent(Control content)
        {
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            content.BringToFront();
        }
    }
}
