/*
 * Runs the note log panel's workers end to end against an in-memory NoteServer built from a fresh
 * temp folder with note "a" ("first note") and note "b" (3000 'b' characters). xUnit builds the
 * class anew for each test, so every test starts with its own server and login, a view-note action
 * that records its arguments, and both rows loaded into the panel's list. Workers are started on
 * chosen rows through Run, and server state is checked through Load(), which uses a new LoadWorker
 * each time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Note.Action.DragItems;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Client.Framework.Note.Editor.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Note.LogPanel;
using PELDEBEX.Client.Note.LogPanel.Modules;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.Stubs;
using Xunit;

public class NoteLogTests
{
    private readonly NoteServer m_server;
    private readonly ctrlNoteLog m_panel;
    private readonly LoadWorker m_loader;
    private readonly List<ViewNoteArgs> m_views = new List<ViewNoteArgs>();

    public NoteLogTests()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        File.WriteAllText(Path.Combine(folder, "a"), "first note");
        File.WriteAllText(Path.Combine(folder, "b"), new string('b', 3000));
        Global.LoginUserId = Guid.NewGuid();
        ServerProvider.Server = m_server = new NoteServer(folder, Global.LoginUserId);
        Actions.Register("Note.Editor.Modules.NoteEditor", "Note.Editor.SupportedKeys.ViewNote",
                         (sender, e) => m_views.Add((ViewNoteArgs)e));
        m_panel = new ctrlNoteLog();
        // Kept so the first test can show that a reused loader returns only what changed.
        m_loader = new LoadWorker(m_panel);
        Load(m_loader);
    }

    private static RunWorkerCompletedEventArgs Run(BackgroundWorker worker, params NewNoteEventArgs[] rows)
    {
        RunWorkerCompletedEventArgs done = null;
        worker.RunWorkerCompleted += (s, e) => done = e;
        worker.RunWorkerAsync(rows);
        // Pumps messages so the completion posted back to this thread can run; after 20 seconds it
        // gives up and returns null.
        for (DateTime end = DateTime.Now.AddSeconds(20); done == null && DateTime.Now < end;)
            Application.DoEvents();
        return done;
    }

    private IList<NewNoteEventArgs> Load(LoadWorker loader = null) => (IList<NewNoteEventArgs>)Run(loader ?? new LoadWorker(m_panel)).Result;

    /// <summary>
    /// Throws unless exactly one row has this text, the note's subject.
    /// </summary>
    private ListViewItem Item(string subject) => m_panel.TreeList.Items.Cast<ListViewItem>().Single(row => row.Text == subject);

    private NewNoteEventArgs Row(string subject) => (NewNoteEventArgs)Item(subject).Tag;

    [Fact]
    public void LoadListsUnreadRowsThenOnlyWhatChanged()
    {
        Assert.Equal(2, m_panel.TreeList.Items.Count);
        // Entries start unread, so both rows are bold.
        Assert.True(Item("a").Font.Bold && Item("b").Font.Bold);

        NewNoteEventArgs a = Row("a");
        // Stamps a's entry anew, so the reused loader's next run returns a alone.
        m_server.Update(a.Note, new ItemNew { ItemId = a.ItemId, OwnerId = a.OwnerId, Comment = "c" });
        Assert.Equal("a", Load(m_loader).Single().ToString());
    }

    [Fact]
    public void OpenViewsTheFileEditableOnlyForItsHolder()
    {
        string raised = null;
        // Records the last key raised on the shared DefaultModule.
        ModuleInfoCollection.DefaultModule.SupportedEvent += (key, sender, e) => raised = key;

        Assert.Null(Run(new OpenWorker(m_panel.TreeList), Row("a")).Error);

        Assert.Equal("Note.Action.EventKeys.UpdateNote", raised);
        ViewNoteArgs view = Assert.Single(m_views);
        Assert.Equal("a", view.Subject);
        Assert.False(view.ReadOnly);
        Assert.Equal("first note", File.ReadAllText(view.FilePath));

        // A note held by another user opens read-only; one the server does not have fails with no view.
        Guid me = Global.LoginUserId;
        // Checks out b under a different login, then restores the panel's user.
        Global.LoginUserId = Guid.NewGuid();
        m_server.CheckOut(Row("b").ItemId);
        Global.LoginUserId = me;
        Assert.Null(Run(new OpenWorker(m_panel.TreeList), Row("b")).Error);
        Assert.True(m_views.Last().ReadOnly);

        // A blank Note has Guid.Empty as id, which the server does not hold; the failure adds no
        // view, so the count stays 2.
        NewNoteEventArgs unknown = new NewNoteEventArgs(new PELDEBEX.ServerCluster.Note.Note(), me, false, false, DateTime.Now);
        Assert.NotNull(Run(new OpenWorker(m_panel.TreeList), unknown).Error);
        Assert.Equal(2, m_views.Count);
    }

    [Fact]
    public void DownloadFillsTheFileColumnWithProgressAndCancelStopsIt()
    {
        DownloadWorker worker = new DownloadWorker(m_panel.TreeList);
        // Not running yet, so this Cancel is a no-op.
        worker.Cancel();
        List<int> progress = new List<int>();
        worker.ProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);

        Assert.Null(Run(worker, Row("b")).Error);
        Assert.Equal(new string('b', 3000), File.ReadAllText(Item("b").SubItems[1].Text));
        // 3000 bytes arrive in 1024-byte pieces: 1024, 2048 and 3000 of 3000 give 34, 68 and 100
        // with integer division.
        Assert.Equal(new[] { 34, 68, 100 }, progress);

        worker = new DownloadWorker(m_panel.TreeList);
        // The lambda captures the variable, so it cancels the new worker at its first progress
        // report and that run ends with OperationCanceledException as Error.
        m_server.OnProgress += (s, e) => worker.Cancel();
        Assert.IsType<OperationCanceledException>(Run(worker, Row("b")).Error);
    }

    [Fact]
    public void CopyDragsTheDownloadedRows()
    {
        CopyWorker worker = new CopyWorker(m_panel.TreeList);

        Assert.Null(Run(worker, Row("a")).Error);

        NoteDragItem item = (NoteDragItem)worker.DragObj.GetData(typeof(NoteDragItem));
        Assert.Equal("Note.LogPanel.Modules.ctrlNoteLog", item.SourceModule);
        Assert.Equal("first note", File.ReadAllText(Assert.Single(item.Items).BinaryFilePath));
    }

    [Fact]
    public void CommentReplacesTheNoteAndReachesTheServer()
    {
        // Remembered so the test can see the row's note replaced after the comment.
        Guid commentId = Row("a").Note.CommentId;

        Assert.Null(Run(new CommentWorker(m_panel.TreeList) { Comment = "my comment" }, Row("a")).Error);

        Assert.NotEqual(commentId, Row("a").Note.CommentId);
        Assert.Equal(Row("a").Note.CommentId, Load().Single(args => args.ToString() == "a").Note.CommentId);
        // Reads the server's text back through a fresh download: the comment is appended on a new
        // line.
        Assert.Equal("first note" + Environment.NewLine + "my comment", File.ReadAllText(m_server.Read(Row("a").ItemId, true).TempLoc));
    }

    [Fact]
    public void MarkReadUnboldsTheRowsAndReachesTheServer()
    {
        Assert.Null(Run(new MarkReadWorker(m_panel.TreeList), Row("a")).Error);

        Assert.True(!Item("a").Font.Bold && Item("b").Font.Bold);
        // Read through a new loader, so the server's own state is checked, not the row.
        Assert.True(Load().Single(args => args.ToString() == "a").ItemNewIsRead);
    }

    [Fact]
    public void RemoveDropsTheRowsAndTheServersEntries()
    {
        Assert.Null(Run(new RemoveWorker(m_panel.TreeList), Row("a")).Error);

        Assert.Equal("b", Assert.Single(m_panel.TreeList.Items.Cast<ListViewItem>()).Text);
        Assert.Equal("b", Load().Single().ToString());
    }
}
