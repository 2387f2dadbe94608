/*
 * Wraps a prompt control in a modal form and reports whether the user confirmed it. A subclass
 * calls the base constructor, which builds the form sized from RatioToScreen, and then sets
 * PromptControl. Show docks that control into the form, wires its accept and cancel buttons and
 * its close request, and blocks in ShowDialog. The control's close request reaches closingRequest,
 * which records the confirmation and closes the form. A static helper builds a simpler one-field
 * text prompt, and a static event lets a prompt ask its subscribers to reload.
 */
using JalriVex.Cfg;
using System;
using System.Windows.Forms;

namespace JalriVex.UI.Prompt
{
    /// <summary>
    /// Baseclass for every prompt which contains prompt control
    /// </summary>
    public abstract class PromptBase
    {
        /// <summary>
        /// Set only by closingRequest when the control reports a valid confirmation, so Show
        /// returns false for a cancelled or invalid close.
        /// </summary>
        private bool confirmed = false;
        public BaseControl PromptControl { get; set; }

        public virtual BaseForm PromptForm { get; }
        /// <summary>
        /// The base constructor reads this through a virtual call, so a constant override takes
        /// effect there. At 0.75 on a 1920x1080 primary screen the form starts at 1440x810, but
        /// never below the configured minimum size.
        /// </summary>
        public virtual double RatioToScreen { get; } = 0.75;

        public virtual IWin32Window owner { get; }

        public PromptBase(IWin32Window owner)
        {
            this.owner = owner;
            PromptForm = new BaseForm
            {
                StartPosition = FormStartPosition.CenterParent,
                Icon = Properties.Resources.altavan_logo_icon,
                AutoSize = false,
                AutoScroll = true,
                MinimumSize = new System.Drawing.Size(Settings.PromptMinWidth, Settings.PromptMinHeight),
                Size = new System.Drawing.Size((int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * RatioToScreen), (int)(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height * RatioToScreen)),
            };
        }

        protected void RequestReload()
        {
            // The event is static, so every subscriber is notified whichever prompt raises it,
            // with a null sender and null arguments.
            OnReloadRequest?.Invoke(null, null);
        }

        public virtual bool Show()
        {
            PromptForm?.eMessage(PromptForm?.Text);
            // PromptControl must be set by now and must implement IPromptControl, or the casts
            // below throw.
            PromptForm.Controls.Add(PromptControl);
            PromptControl.Dock = DockStyle.Fill;
            PromptForm.ActiveControl = PromptControl;
            PromptForm.AcceptButton = ((IPromptControl)PromptControl).AcceptButton;
            PromptForm.CancelButton = ((IPromptControl)PromptControl).CancelButton;
            ((IPromptControl)PromptControl).OnCloseRequested += closingRequest;
            ((IPromptControl)PromptControl).getReady();
            // Blocks until closingRequest closes the form, which is then released with its control.
            PromptForm.ShowDialog(owner);
            PromptForm.Dispose();
            return confirmed;
        }

        public virtual void closingRequest(object sender, EventArgs e)
        {
            // The form closes either way; only the control's validity and confirmation decide the
            // result.
            if (((IPromptControl)PromptControl).IsValidAndConfirmed)
            {
                confirmed = true;
            }
            PromptForm.Close();
        }

        public static string PromptString(string text, string caption, bool hiddenInput = false)
        {
            Form prompt = new Form
            {
                StartPosition = FormStartPosition.CenterParent,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                AutoSize = false,
                Text = caption,
                Width = 500,
                Height = 250
            };

            Label textLabel = new Label
            {
                Text = text,
                Left = 50,
                Top = 50,
                AutoSize = true,
                Anchor = AnchorStyles.Left | AnchorStyles.Top,
            };

            TextBox textBox = new TextBox
            {
                Left = 50,
                Top = 80,
                Width = 400,
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right,
            };

            if (hiddenInput)
            {
                textBox.PasswordChar = '*';
                textBox.UseSystemPasswordChar = true;
            }

            Button ok = new Button
            {
                Text = "Ok",
                Left = 350,
                Width = 100,
                Top = 110
            };
            ok.Click += (sender, e) => { prompt.Close(); };

            prompt.Controls.Add(ok);
            prompt.Controls.Add(textLabel);
            prompt.Controls.Add(textBox);
            prompt.ActiveControl = textBox;
            prompt.AcceptButton = ok;
            prompt.ShowDialog();
            // The text is read before Dispose and is returned however the form was closed,
            // including through the title bar close box.
            string typed = textBox.Text;
            prompt.Dispose();
            return typed;
        }

        public static event System.EventHandler OnReloadRequest;
    }
}
