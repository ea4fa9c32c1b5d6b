/*
 * Hosts the note list above a status label and runs each list action through a background worker
 * started from the context menu or a row drag. Each worker gets the rows selected when it starts,
 * and its completion goes through ShowError, which shows a message box only on failure. The load
 * worker is made once and reused, while every other action builds a new worker per click;
 * download-style workers also show their progress in the label.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.Library.BaseWorker;
using PELDEBEX.Library.FormLibrary.ctrlMessageBox;

namespace PELDEBEX.Client.Note.LogPanel.Modules
{
    public class ctrlNoteLog : UserControl, ITreeListHost<NewNoteEventArgs>
    {
        private readonly Label m_status = new Label { Dock = DockStyle.Bottom };
        private readonly LoadWorker m_loadWorker;
        private DownloadWorker<NewNoteEventArgs> m_download;

        public ctrlNoteLog()
        {
            TreeList = new ctrlBaseTreeList<NewNoteEventArgs> { Dock = DockStyle.Fill };
            Controls.Add(TreeList);
            Controls.Add(m_status);
            m_loadWorker = new LoadWorker(this);
            // Subscribed once here because Reload reuses this worker; adding it in Reload would
            // show one error box per earlier refresh.
            m_loadWorker.RunWorkerCompleted += ShowError;

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Refresh", null, (s, e) => Reload());
            menu.Items.Add("Open", null, (s, e) => Download(new OpenWorker(TreeList)));
            menu.Items.Add("Download", null, (s, e) => Download(new DownloadWorker(TreeList)));
            menu.Items.Add("Comment...", null, (s, e) =>
            {
                string comment = Interaction.InputBox("Comment:", "Comment");
                // InputBox gives an empty string on cancel, so cancel or empty input sends
                // nothing.
                if (comment.Length > 0)
                    Run(new CommentWorker(TreeList) { Comment = comment });
            });
            menu.Items.Add("Mark read", null, (s, e) => Run(new MarkReadWorker(TreeList)));
            menu.Items.Add("Remove", null, (s, e) => Run(new RemoveWorker(TreeList)));
            // Reaches only the latest download-style worker; before any download m_download is
            // null and this does nothing.
            menu.Items.Add("Cancel", null, (s, e) => m_download?.Cancel());
            TreeList.ContextMenuStrip = menu;
            TreeList.ItemDrag += (s, e) =>
            {
                CopyWorker worker = new CopyWorker(TreeList);
                // Added before Download adds ShowError; it fires after _RunAfter has set DragObj,
                // and a failed download starts no drag.
                worker.RunWorkerCompleted += (sender, args) =>
                {
                    if (args.Error == null)
                        DoDragDrop(worker.DragObj, DragDropEffects.Copy);
                };
                Download(worker);
            };
        }

        public ctrlBaseTreeList<NewNoteEventArgs> TreeList { get; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Reload();
        }

        private void Reload()
        {
            if (!m_loadWorker.IsBusy)
                m_loadWorker.RunWorkerAsync();
        }

        private void Download(DownloadWorker<NewNoteEventArgs> worker)
        {
            m_download = worker;
            // Raised on the UI thread; the label reads, for example, "b: 34%".
            worker.ProgressChanged += (s, e) => m_status.Text = e.UserState + ": " + e.ProgressPercentage + "%";
            Run(worker);
        }

        private void Run(BaseWorker<NewNoteEventArgs> worker)
        {
            worker.RunWorkerCompleted += ShowError;
            worker.RunWorkerAsync(TreeList.SelectedArgs);
        }

        private static void ShowError(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                ctrlMessageBox.ShowError(e.Error);
        }
    }
}
