/*
 * A fixed-size dialog, coloured with the current Visual Studio tool-window theme, collects two
 * file paths: one for the client library and one for the server library. The user can type each
 * path or pick it from a file dialog. OK copies both text boxes into static fields and closes with
 * DialogResult.OK, and Cancel or Escape closes with Cancel. Because the results sit in static
 * fields, callers read them after ShowDialog returns, even after the form is disposed. The row
 * captions are painted in OnPaint instead of being Label controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.TemplateWizard;

namespace FiveMResourceCreatorWizard
{
    public class UserInputForm : Form
    {

        /// <summary>
        /// Static, so the values outlive the form instance. They are assigned only in
        /// okButton_Click, stay null until the first OK, and otherwise keep whatever the last OK
        /// stored.
        /// </summary>
        public static string clientPath;
        public static string serverPath;

        private TextBox clientPathEntry;
        private Button clientPathBrowse;
        private TextBox serverPathEntry;
        private Button serverPathBrowse;
        private Button okButton;
        private Button cancelButton;

        public UserInputForm()
        {
            // With a fixed border and no control box, the title bar offers no close button, so the
            // dialog is normally left through OK, Cancel or Escape.
            this.Size = new Size(330, 190);
            this.BackColor = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey);
            this.ForeColor = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;

            clientPathBrowse = new Button();
            // Each row puts a text box at x=10 with width 200, ending at 210, and a Browse button
            // at x=220. The rows sit at y=30 and y=90, which leaves y=10 and y=70 free for the
            // painted captions.
            clientPathBrowse.Location = new Point(220, 30);
            clientPathBrowse.Size = new Size(100, 35);
            clientPathBrowse.Text = "Browse...";
            clientPathBrowse.Font = new Font("Segoe UI", 7.8f);
            clientPathBrowse.Click += clientBrowse_Click;
            clientPathBrowse.BackColor = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey);
            clientPathBrowse.ForeColor = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
            Controls.Add(clientPathBrowse);

            serverPathBrowse = new Button();
            serverPathBrowse.Location = new Point(220, 90);
            serverPathBrowse.Size = new Size(100, 35);
            serverPathBrowse.Text = "Browse...";
            serverPathBrowse.Font = new Font("Segoe UI", 7.8f);
            serverPathBrowse.Click += serverBrowse_Click;
            serverPathBrowse.BackColor = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey);
            serverPathBrowse.ForeColor = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
            Controls.Add(serverPathBrowse);

            clientPathEntry = new TextBox();
            clientPathEntry.Location = new Point(10, 34);
            clientPathEntry.Font = new Font("Segoe UI", 7.8f);
            clientPathEntry.Size = new Size(200, 20);
            Controls.Add(clientPathEntry);

            serverPathEntry = new TextBox();
            serverPathEntry.Location = new Point(10, 94);
            serverPathEntry.Font = new Font("Segoe UI", 7.8f);
            serverPathEntry.Size = new Size(200, 20);
            Controls.Add(serverPathEntry);

            cancelButton = new Button();
            cancelButton.Location = new Point(120, 145);
            cancelButton.Size = new Size(100, 35);
            cancelButton.Text = "Cancel";
            cancelButton.Font = new Font("Segoe UI", 7.8f);
            cancelButton.Click += cancelButton_Click;

            Controls.Add(cancelButton);
            // Escape fires the Cancel button, which closes the form to abort the wizard.
            this.CancelButton = cancelButton;

            okButton = new Button();
            // OK spans x=10 to 110 and Cancel spans x=120 to 220 on the same y=145 row, below both
            // path rows.
            okButton.Location = new Point(10, 145);
            okButton.Size = new Size(100, 35);
            okButton.Text = "OK";
            okButton.Font = new Font("Segoe UI", 7.8f);
            okButton.Click += okButton_Click;
            Controls.Add(okButton);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The caption y values (10 and 70) sit 24 pixels above each row's text box (34 and
            // 94). Every repaint draws them again.
            DrawString("CitizenFX Client DLL", 10, 10);
            DrawString("CitizenFX Server DLL", 10, 70);
        }

        private void clientBrowse_Click(object sender, EventArgs e)
        {
            // No filter or initial directory is set, so any file can be picked. If the dialog is
            // cancelled, the text box keeps its current text.
            OpenFileDialog clientFileDialog = new OpenFileDialog();
            if (clientFileDialog.ShowDialog() == DialogResult.OK)
            {
                clientPathEntry.Text = clientFileDialog.FileName;
            }
            clientFileDialog.Dispose();
        }

        private void serverBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog serverFileDialog = new OpenFileDialog();
            if (serverFileDialog.ShowDialog() == DialogResult.OK)
            {
                serverPathEntry.Text = serverFileDialog.FileName;
            }
            serverFileDialog.Dispose();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The texts are copied as typed, with no checks, so empty strings or non-existent
            // paths reach the wizard unchanged. Setting DialogResult on the modal form closes it,
            // and ShowDialog returns OK.
            clientPath = clientPathEntry.Text;
            serverPath = serverPathEntry.Text;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Cancellation closes the form without OK, which the wizard turns into the exception that
        /// the template wizard treats as the user abandoning the project.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Draws onto a fresh Graphics outside the paint handler's own, creating and disposing
        /// font, brush, format and graphics on each call.
        /// </summary>
        private void DrawString(string drawString, float x, float y)
        {
            Graphics formGraphics = this.CreateGraphics();
            Font drawFont = new Font("Segoe UI", 8);
            // The brush uses the same theme key as the form's ForeColor, so the captions match the
            // rest of the dialog's text colour.
            SolidBrush drawBrush = new SolidBrush(VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey));
            StringFormat drawFormat = new StringFormat();
            formGraphics.DrawString(drawString, drawFont, drawBrush, x, y, drawFormat);
            drawFont.Dispose();
            drawBrush.Dispose();
            drawFormat.Dispose();
            formGraphics.Dispose();
        }

    }
}
