/*
 * Opens notes in the note editor. _Run first checks out each note on the server, stores the
 * returned checkout user id and raises UpdateNote so other modules see the change, then lets the
 * base download run. _RunAfter then opens an editor view for each note. The arguments it passes
 * depend on whether the note ended up checked out to the current login user. Download and
 * CancelDownload work as in the plain note download worker.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.Library.BaseWorker;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.Client.Note.LogPanel
{
    public class OpenWorker : DownloadWorker<NewNoteEventArgs>
    {
        /// <summary>
        /// Shared by CheckOut, Download and CancelDownload. Each of the first two takes it afresh
        /// from the server.
        /// </summary>
        private INoteDB m_itemDB;

        public OpenWorker(ctrlBaseTreeList<NewNoteEventArgs> treeList)
        {
            m_treeList = treeList;
            m_itemType = ItemType.Note;
        }

        protected override IList<NewNoteEventArgs> _Run(IList<NewNoteEventArgs> downloadArgs)
        {
            foreach (NewNoteEventArgs downloadArg in downloadArgs)
            {
                downloadArg.Note.CheckoutUserId = CheckOut(downloadArg.Note.Id);
                // Cleared before the base run, so the path given to the editor in _RunAfter is
                // only one set from here on.
                downloadArg.BinaryFilePath = null;

                // Notifies other modules of the changed checkout state before any file is fetched.
                Framework.ModuleInfoCollection.DefaultModule.RaiseSupportedEvent("Note.Action.EventKeys.UpdateNote",
                                    null, downloadArg);
            }
            // The checkout must happen first, since _RunAfter relies on CheckoutUserId being set.
            return base._Run(downloadArgs);
        }

        private Guid CheckOut(Guid noteItemId)
        {
            m_itemDB = ServerProvider.Server.NoteDB;
            // The Guid the store returns is saved by _Run as the note's CheckoutUserId.
            return m_itemDB.CheckOut(noteItemId);
        }

        protected override string Download(NewNoteEventArgs args, bool ifRaiseProgress)
        {
            m_itemDB = ServerProvider.Server.NoteDB;
            if (ifRaiseProgress)
                m_itemDB.OnProgress += m_itemDB_OnProgress;
            try
            {
                // Returns the local temp path of the note's file.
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
            // Relays transfer progress to the base worker.
            OnWorkerProgress(args.BytesTransferred, args.BytesTotal, args.Message);
        }

        protected override void CancelDownload()
        {
            m_itemDB.CancelFileUpload();
        }

        protected override IList<NewNoteEventArgs> _RunAfter(IList<NewNoteEventArgs> param)
        {
            foreach (NewNoteEventArgs newRunArg in param)
            {
                // The note counts as held by this user only when the checkout id equals the login
                // user id.
                if (newRunArg.Note.CheckoutUserId == Global.Global.LoginUserId)
                {
                    Framework.Actions.
                        PerformAction("Note.Editor.Modules.NoteEditor", "Note.Editor.SupportedKeys.ViewNote",
                                      this,
                                      new Framework.Note.Editor.EventArgs.ViewNoteArgs(newRunArg.Note.Id,
                                                                                       newRunArg.Note.CommentId,
                                                                                       newRunArg.BinaryFilePath,
                                                                                       newRunArg.Note.CreatedOn,
                                                                                       newRunArg.Note.Subject));
                }
                else
                {
                    // Any other checkout holder gets the same view, with an extra true argument.
                    Framework.Actions.
                        PerformAction("Note.Editor.Modules.NoteEditor", "Note.Editor.SupportedKeys.ViewNote",
                                      this,
                                      new Framework.Note.Editor.EventArgs.ViewNoteArgs(newRunArg.Note.Id,
                                                                                       newRunArg.Note.CommentId,
                                                                                       newRunArg.BinaryFilePath,
                                                                                       newRunArg.Note.CreatedOn,
                                                                                       true,
                                                                                       newRunArg.Note.Subject));
                }
            }
            // Views are requested for every note before the base post-run step.
            return base._RunAfter(param);
        }
    }
}
