using System;
using System.IO;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Note.Editor.EventArgs;
using PELDEBEX.Client.Note.LogPanel.Modules;
using PELDEBEX.Stubs;

namespace PELDEBEX.Client
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The login is a stand-in: each start is a new user.
            Global.Global.LoginUserId = Guid.NewGuid();
            ServerProvider.Server = new NoteServer(args.Length > 0 ? args[0] : Environment.CurrentDirectory,
                                                   Global.Global.LoginUserId);
            // Stands in for the note editor: a window titled with the subject that shows the file's text.
            Actions.Register("Note.Editor.Modules.NoteEditor", "Note.Editor.SupportedKeys.ViewNote", (sender, e) =>
            {
                ViewNoteArgs view = (ViewNoteArgs)e;
                Form editor = new Form { Text = view.Subject };
                editor.Controls.Add(new TextBox { Multiline = true, Dock = DockStyle.Fill, ReadOnly = view.ReadOnly, Text = File.ReadAllText(view.FilePath) });
                editor.Show();
            });
            Form main = new Form { Text = "Note log", Width = 700, Height = 400 };
            main.Controls.Add(new ctrlNoteLog { Dock = DockStyle.Fill });
            Application.Run(main);
        }
    }
}
