// Stands in for the note server, which is outside this project: it keeps the notes of one folder in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Note;

namespace PELDEBEX.Stubs
{
    public class NoteServer : IServer, INoteDB, IItemNewDB
    {
        private readonly Dictionary<Guid, Note> m_notes = new Dictionary<Guid, Note>();
        private readonly Dictionary<Guid, string> m_texts = new Dictionary<Guid, string>();
        private readonly List<NoteUser> m_entries = new List<NoteUser>();
        private volatile bool m_cancel;

        public NoteServer(string folder, Guid userId)
        {
            foreach (string file in Directory.GetFiles(folder))
            {
                Note note = new Note { Id = Guid.NewGuid(), CreatedOn = File.GetLastWriteTime(file), Subject = Path.GetFileName(file) };
                m_notes[note.Id] = note;
                m_texts[note.Id] = File.ReadAllText(file);
                m_entries.Add(new NoteUser(note) { OwnerId = userId, ItemNewTimestamp = DateTime.Now });
            }
        }

        public INoteDB NoteDB => this;
        public IItemNewDB ItemNewDB => this;

        public event EventHandler<FileTransferEventArgs> OnProgress;

        public IList<NoteUser> ReadAll(Guid userId, DateTime fromTimestamp)
        {
            return m_entries.Where(entry => entry.OwnerId == userId && entry.ItemNewTimestamp >= fromTimestamp)
                .Select(entry => new NoteUser(m_notes[entry.Id]) { OwnerId = entry.OwnerId, ItemNewIsKnown = entry.ItemNewIsKnown,
                                                                   ItemNewIsRead = entry.ItemNewIsRead, ItemNewTimestamp = entry.ItemNewTimestamp }).ToList();
        }

        public NoteLong Read(Guid id, bool withFile)
        {
            NoteLong note = new NoteLong(m_notes[id]);
            if (!withFile)
                return note;
            m_cancel = false;
            byte[] data = Encoding.UTF8.GetBytes(m_texts[id]);
            note.TempLoc = Path.Combine(Path.GetTempPath(), id + "-" + note.Subject);
            using (FileStream file = File.Create(note.TempLoc))
            {
                for (int done = 0; done < data.Length;)
                {
                    int count = Math.Min(1024, data.Length - done);
                    file.Write(data, done, count);
                    done += count;
                    OnProgress?.Invoke(this, new FileTransferEventArgs { BytesTransferred = done, BytesTotal = data.Length, Message = note.Subject });
                    if (m_cancel)
                        throw new OperationCanceledException();
                }
            }
            return note;
        }

        public Guid CheckOut(Guid id)
        {
            Note note = m_notes[id];
            if (note.CheckoutUserId == Guid.Empty)
                note.CheckoutUserId = Client.Global.Global.LoginUserId;
            return note.CheckoutUserId;
        }

        public Note Update(Note note, ItemNew itemNew)
        {
            Note stored = m_notes[note.Id];
            NoteUser entry = Entry(itemNew);
            m_texts[note.Id] += Environment.NewLine + itemNew.Comment;
            stored.CommentId = Guid.NewGuid();
            entry.ItemNewTimestamp = DateTime.Now;
            return new Note(stored);
        }

        public void CancelFileUpload()
        {
            m_cancel = true;
        }

        public void Update(ItemNew itemNew)
        {
            NoteUser entry = Entry(itemNew);
            entry.ItemNewIsKnown = itemNew.IsKnown;
            entry.ItemNewIsRead = itemNew.IsRead;
        }

        public void Delete(ItemNew itemNew)
        {
            m_entries.Remove(Entry(itemNew));
        }

        private NoteUser Entry(ItemNew itemNew)
        {
            return m_entries.Single(entry => entry.Id == itemNew.ItemId && entry.OwnerId == itemNew.OwnerId);
        }
    }
}
