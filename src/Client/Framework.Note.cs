/*
 * Note-specific payloads for the client: a list row wrapping a server note, a drag payload
 * carrying such rows with the module they came from, and the arguments for viewing a note's file.
 * NewNoteEventArgs keys its row by the note's id and shows the note's subject as the row text.
 */
using System;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Library.BaseTreeList;

namespace PELDEBEX.Client.Framework.Note.Action.EventArgs
{
    public class NewNoteEventArgs : NewItemEventArgs
    {
        public NewNoteEventArgs(ServerCluster.Note.Note note, Guid ownerId, bool itemNewIsKnown, bool itemNewIsRead,
                                DateTime itemNewTimestamp)
            : base(ownerId, itemNewIsKnown, itemNewIsRead, itemNewTimestamp)
        {
            Note = note;
        }

        public ServerCluster.Note.Note Note { get; set; }

        /// <summary>
        /// The row key comes from the wrapped note, so putting another copy of the same note into
        /// Note keeps the same row.
        /// </summary>
        public override Guid ItemId => Note.Id;

        public override string ToString() => Note.Subject;
    }
}

namespace PELDEBEX.Client.Framework.Note.Action.DragItems
{
    public class NoteDragItem
    {
        public NoteDragItem(string sourceModule, NewNoteEventArgs[] items)
        {
            SourceModule = sourceModule;
            Items = items;
        }

        public string SourceModule { get; }
        public NewNoteEventArgs[] Items { get; }
    }
}

namespace PELDEBEX.Client.Framework.Note.Editor.EventArgs
{
    public class ViewNoteArgs
    {
        /// <summary>
        /// Passes ReadOnly as false, so Program's view handler shows the text editable.
        /// </summary>
        public ViewNoteArgs(Guid noteId, Guid commentId, string filePath, DateTime createdOn, string subject)
            : this(noteId, commentId, filePath, createdOn, false, subject)
        {
        }

        public ViewNoteArgs(Guid noteId, Guid commentId, string filePath, DateTime createdOn, bool readOnly,
                            string subject)
        {
            NoteId = noteId;
            CommentId = commentId;
            FilePath = filePath;
            CreatedOn = createdOn;
            ReadOnly = readOnly;
            Subject = subject;
        }

        public Guid NoteId { get; }
        public Guid CommentId { get; }
        public string FilePath { get; }
        public DateTime CreatedOn { get; }
        public bool ReadOnly { get; }
        public string Subject { get; }
    }
}
