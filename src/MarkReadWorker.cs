/*
 * Ties the generic mark-read worker to notes by giving it the tree list and the Note item type.
 */
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.Library.BaseWorker;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.Client.Note.LogPanel
{
    public class MarkReadWorker : PELDEBEX.Library.BaseWorker.MarkReadWorker<NewNoteEventArgs>
    {
        public MarkReadWorker(ctrlBaseTreeList<NewNoteEventArgs> treeList)
        {
            m_treeList = treeList;
            m_itemType = ItemType.Note;
        }
    }
}
