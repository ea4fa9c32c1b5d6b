/*
 * Types shared by client and server: ItemNew carries one user's known, read and comment state for
 * an item, named by item type, id and owner; FileTransferEventArgs reports transfer progress;
 * IServer exposes the note store and the item-state store.
 */
using System;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.ServerCluster.Common
{
    public enum ItemType { Note }

    public class ItemNew
    {
        public ItemType ItemType { get; set; }
        public Guid ItemId { get; set; }
        public Guid OwnerId { get; set; }
        public bool IsKnown { get; set; }
        public bool IsRead { get; set; }
        public string Comment { get; set; }
    }

    public class FileTransferEventArgs : EventArgs
    {
        public long BytesTransferred { get; set; }
        public long BytesTotal { get; set; }
        public string Message { get; set; }
    }

    public interface IItemNewDB
    {
        void Update(ItemNew itemNew);
        void Delete(ItemNew itemNew);
    }

    public interface IServer
    {
        INoteDB NoteDB { get; }
        IItemNewDB ItemNewDB { get; }
    }
}
