/*
 * Adapts the generic download worker to notes. Download gets the note store from the server on
 * each call, reads the note's file and returns its local temp path. Progress is forwarded only
 * while a download that asked for it runs.
 */
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.Library.BaseWorker;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.Client.Note.LogPanel
{
    public class DownloadWorker : PELDEBEX.Library.BaseWorker.DownloadWorker<NewNoteEventArgs>
    {
        /// <summary>
        /// Set only in Download, so CancelDownload acts on the store taken by the most recent
        /// Download call.
        /// </summary>
        private INoteDB m_itemDB;

        public DownloadWorker(ctrlBaseTreeList<NewNoteEventArgs> treeList)
        {
            m_treeList = treeList;
            m_itemType = ItemType.Note;
        }

        protected override string Download(NewNoteEventArgs args, bool ifRaiseProgress)
        {
            m_itemDB = ServerProvider.Server.NoteDB;
            if (ifRaiseProgress)
                m_itemDB.OnProgress += m_itemDB_OnProgress;
            try
            {
                return m_itemDB.Read(args.ItemId, true).TempLoc;
            }
            finally
            {
                if (ifRaiseProgress)
                    m_itemDB.OnProgress -= m_itemDB_OnProgress;
            }
        }

        void m_itemDB_OnProgress(object sender, FileTransferEventArgs args)
        {
            // Passes transferred bytes, total bytes and message through to the base worker.
            OnWorkerProgress(args.BytesTransferred, args.BytesTotal, args.Message);
        }

        protected override void CancelDownload()
        {
            m_itemDB.CancelFileUpload();
        }
    }
}
