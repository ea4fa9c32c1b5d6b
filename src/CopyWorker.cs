/*
 * Adapts the generic copy worker to notes. It fetches a note's file through the note store and
 * forwards transfer progress to the base worker's progress reporting. It also packs a set of note
 * args into a drag-and-drop data object. Download subscribes the progress handler only when asked
 * to and removes it in a finally block, so handlers never pile up across calls, even when Read
 * throws.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Note.Action.DragItems;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.Library.BaseWorker;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.Client.Note.LogPanel
{
    public class CopyWorker : PELDEBEX.Library.BaseWorker.CopyWorker<NewNoteEventArgs>
    {
        private readonly INoteDB m_itemDB;

        /// <summary>
        /// Uses the server's current NoteDB as the store.
        /// </summary>
        public CopyWorker(ctrlBaseTreeList<NewNoteEventArgs> treeList)
            : this(treeList, ServerProvider.Server.NoteDB)
        {
        }

        public CopyWorker(ctrlBaseTreeList<NewNoteEventArgs> treeList, INoteDB itemDB)
        {
            m_treeList = treeList;
            m_itemDB = itemDB;
            m_itemType = ItemType.Note;
        }

        protected override string Download(NewNoteEventArgs args, bool ifRaiseProgress)
        {
            if (ifRaiseProgress)
                m_itemDB.OnProgress += m_itemDB_OnProgress;
            try
            {
                // Read with true yields a result whose TempLoc is the local path returned to the
                // base worker.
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
            // Relays the store's byte counts and message unchanged to the base worker's progress
            // event.
            OnWorkerProgress(args.BytesTransferred, args.BytesTotal, args.Message);
        }

        protected override void CancelDownload()
        {
            // Cancelling goes through the store's CancelFileUpload.
            m_itemDB.CancelFileUpload();
        }

        protected override DataObject GetDragObj(IList<NewNoteEventArgs> args)
        {
            // Copies the list into an array, in the same order, to build the NoteDragItem.
            NewNoteEventArgs[] items = new NewNoteEventArgs[args.Count];
            for (int i = 0; i < args.Count; i++)
            {
                items[i] = args[i];
            }
            NoteDragItem data = new NoteDragItem("Note.LogPanel.Modules.ctrlNoteLog", items);

            DataObject dataObject = new DataObject();
            // The payload is keyed by the NoteDragItem type, so a drop target must ask for that
            // type to get it back.
            dataObject.SetData(typeof(NoteDragItem), data);
            return dataObject;
        }
    }
}
