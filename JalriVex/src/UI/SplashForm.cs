/*
 * Builds a borderless white window of 400 by 160 pixels, centred on the screen and kept out of the
 * taskbar, whose only control is a label filling it with the product name and file version in
 * 16-point bold sans-serif.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JalriVex.UI
{
    /// <summary>
    /// Shown on its own thread while the main window starts; Form1 closes it.
    /// </summary>
    public class SplashForm : Form
    {
        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(400, 160);
            BackColor = Color.White;
            Controls.Add(new Label
            {
                Text = Cfg.Settings.AssemblyProductName + "  " + Cfg.Settings.AssemblyFileVersion,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold)
            });
        }
    }
}
