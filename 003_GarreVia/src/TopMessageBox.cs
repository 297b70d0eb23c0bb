/*
 * Shows a standard message box owned by a tiny, borderless, topmost helper form so the dialog
 * opens in front of other windows, then disposes the helper and returns the user's choice.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarreVia;

public static class TopMessageBox
{
	public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
	{
		Form ownerForm = new Form
		{
			Size = new Size(1, 1),
			StartPosition = FormStartPosition.Manual
		};
		Rectangle virtualScreen = SystemInformation.VirtualScreen;
		ownerForm.ShowInTaskbar = false;
		ownerForm.ShowIcon = false;
		ownerForm.ControlBox = false;
		ownerForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
		ownerForm.Location = new Point(virtualScreen.Bottom + 10, virtualScreen.Right + 10);
		ownerForm.Show();
		ownerForm.Focus();
		ownerForm.BringToFront();
		ownerForm.TopMost = true;
		DialogResult result = System.Windows.Forms.MessageBox.Show(ownerForm, message, title, buttons);
		// The modal Show call blocks until the dialog closes, so the owner form stays alive for
		// the dialog's whole lifetime.
		ownerForm.Dispose();
		return result;
	}
}
