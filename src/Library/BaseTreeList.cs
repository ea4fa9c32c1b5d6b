/*
 * A list control whose rows each stand for one item argument object, plus that argument's base
 * type. Rows are keyed by the item id's string, hold their argument object in Tag and are bold
 * while unread; workers read the selection through SelectedArgs and write results back through
 * UpdateRow and RemoveRow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELDEBEX.Library.BaseTreeList
{
    public abstract class NewItemEventArgs : EventArgs
    {
        protected NewItemEventArgs(Guid ownerId, bool itemNewIsKnown, bool itemNewIsRead, DateTime itemNewTimestamp)
        {
            OwnerId = ownerId;
            ItemNewIsKnown = itemNewIsKnown;
            ItemNewIsRead = itemNewIsRead;
            ItemNewTimestamp = itemNewTimestamp;
        }

        public abstract Guid ItemId { get; }
        public Guid OwnerId { get; }
        public bool ItemNewIsKnown { get; set; }
        public bool ItemNewIsRead { get; set; }
        public DateTime ItemNewTimestamp { get; set; }
        public string BinaryFilePath { get; set; }
    }

    public interface ITreeListHost<T> where T : NewItemEventArgs
    {
        ctrlBaseTreeList<T> TreeList { get; }
    }

    public class ctrlBaseTreeList<T> : ListView where T : NewItemEventArgs
    {
        public ctrlBaseTreeList()
        {
            View = View.Details;
            FullRowSelect = true;
            Columns.Add("Item", 250);
            Columns.Add("File", 400);
        }

        /// <summary>
        /// Copied into a new list so a worker keeps a fixed set; the elements are the Tag objects
        /// themselves, not copies, and an empty selection gives an empty list.
        /// </summary>
        public IList<T> SelectedArgs => SelectedItems.Cast<ListViewItem>().Select(row => (T)row.Tag).ToList();

        public void UpdateRow(T args)
        {
            string key = args.ItemId.ToString();
            ListViewItem row = Items[key];
            if (row == null)
            {
                row = Items.Add(key, "", -1);
                // Makes SubItems[1], the File column, exist for the lines below.
                row.SubItems.Add("");
            }
            row.Text = args.ToString();
            row.SubItems[1].Text = args.BinaryFilePath;
            row.Font = new Font(Font, args.ItemNewIsRead ? FontStyle.Regular : FontStyle.Bold);
            // Replacing Tag means later selections hand out this newest argument object.
            row.Tag = args;
        }

        public void RemoveRow(T args)
        {
            Items.RemoveByKey(args.ItemId.ToString());
        }
    }
}
