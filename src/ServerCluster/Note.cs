/*
 * Server-side note records and the note store interface. Note holds the stored fields; NoteUser
 * adds one user's item state as ReadAll returns it, and NoteLong adds TempLoc, a local file path
 * for the note. Both derived types start from a Note through the copy constructor.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.ServerCluster.Note
{
    public class Note
    {
        public Guid Id { get; set; }
        public Guid CheckoutUserId { get; set; }
        public Guid CommentId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string Subject { get; set; }

        public Note()
        {
        }

        /// <summary>
        /// Copies each of the five fields, so a derived record built from a stored note is a
        /// separate object and later changes to one do not reach the other.
        /// </summary>
        public Note(Note note)
        {
            Id = note.Id;
            CheckoutUserId = note.CheckoutUserId;
            CommentId = note.CommentId;
            CreatedOn = note.CreatedOn;
            Subject = note.Subject;
        }
    }

    public class NoteUser : Note
    {
        public NoteUser(Note note) : base(note)
        {
        }

        public Guid OwnerId { get; set; }
        public bool ItemNewIsKnown { get; set; }
        public bool ItemNewIsRead { get; set; }
        public DateTime ItemNewTimestamp { get; set; }
    }

    public class NoteLong : Note
    {
        public NoteLong(Note note) : base(note)
        {
        }

        public string TempLoc { get; set; }
    }

    public interface INoteDB
    {
        event EventHandler<FileTransferEventArgs> OnProgress;
        IList<NoteUser> ReadAll(Guid userId, DateTime fromTimestamp);
        NoteLong Read(Guid id, bool withFile);
        Guid CheckOut(Guid id);
        Note Update(Note note, ItemNew itemNew);
        void CancelFileUpload();
    }
}
