/*
 * Loads the logged-in user's notes from the note store, starting at a given timestamp, and wraps
 * each one as NewNoteEventArgs for the tree list host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.Library.FormLibrary.ctrlMessageBox;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.Client.Note.LogPanel
{
    public class LoadWorker : PELDEBEX.Library.BaseWorker.LoadWorker<NewNoteEventArgs>
    {
        private readonly INoteDB m_itemDB;

        public LoadWorker(ITreeListHost<NewNoteEventArgs> host, INoteDB itemDB)
        {
            Host = host;
            m_itemDB = itemDB;
            m_itemType = ItemType.Note;
        }

        /// <summary>
        /// Uses the server's current NoteDB as the store.
        /// </summary>
        public LoadWorker(ITreeListHost<NewNoteEventArgs> host)
            : this(host, ServerProvider.Server.NoteDB)
        {
        }

        protected override IList<NewNoteEventArgs> LoadDB(DateTime fromTimestamp)
        {
            // Reads every note for the current login user from fromTimestamp on.
            IList<NoteUser> items = m_itemDB.ReadAll(Global.Global.LoginUserId, fromTimestamp);
            // ToList builds the whole result at once; an empty read gives an empty list.
            return items.Select(GetArgs).ToList();
        }

        public NewNoteEventArgs GetArgs(NoteUser item)
        {
            // Builds a Note from the NoteUser row and copies its owner id, known and read flags,
            // and timestamp into the args.
            return new NewNoteEventArgs(new PELDEBEX.ServerCluster.Note.Note(item), item.OwnerId, item.ItemNewIsKnown,
                item.ItemNewIsRead, item.ItemNewTimestamp);
        }
    }
}
