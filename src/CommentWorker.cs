/*
 * Adapts the generic comment worker to notes. It binds a tree list and a note store, tags the item
 * type as Note, and implements Update by writing the new item through the store and putting the
 * returned note back on the same event args.
 */
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.Library.BaseWorker;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.Client.Note.LogPanel
{
    public class CommentWorker : PELDEBEX.Library.BaseWorker.CommentWorker<NewNoteEventArgs>
    {
        private readonly INoteDB m_itemDB;

        /// <summary>
        /// Uses the server's current NoteDB as the store.
        /// </summary>
        public CommentWorker(ctrlBaseTreeList<NewNoteEventArgs> treeList)
            : this(treeList, ServerProvider.Server.NoteDB)
        {
        }

        public CommentWorker(ctrlBaseTreeList<NewNoteEventArgs> treeList, INoteDB itemDB)
        {
            m_treeList = treeList;
            m_itemDB = itemDB;
            m_itemType = ItemType.Note;
        }

        protected override NewNoteEventArgs Update(NewNoteEventArgs args, ItemNew itemNew)
        {
            // The note returned by the store replaces the one on the args, so callers see the
            // stored version.
            args.Note = m_itemDB.Update(args.Note, itemNew);

            return args;
        }
    }
}
