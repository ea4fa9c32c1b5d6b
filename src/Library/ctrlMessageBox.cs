/*
 * Shows an exception's message in a modal error box with a single OK button.
 */
using System;
using System.Windows.Forms;

namespace PELDEBEX.Library.FormLibrary.ctrlMessageBox
{
    public static class ctrlMessageBox
    {
        public static void ShowError(Exception ex)
        {
            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
