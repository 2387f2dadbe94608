/*
 * Prompt control contract: accept and cancel buttons, a confirmation state, a readiness call and a
 * close-request event.
 */
using System;
using System.Windows.Forms;

namespace JalriVex.UI.Prompt {
    public interface IPromptControl {
        event EventHandler OnCloseRequested;
        Button AcceptButton { get; }
        Button CancelButton { get; }

        bool IsValidAndConfirmed { get; }
        void getReady();
    }
}
