/*
 * Background workers that each run one action over the selected rows: the argument to
 * RunWorkerAsync is the row list, _Run does the work on a pool thread and returns a list, and on
 * success _RunAfter applies that list to the host's list back on the starting thread's context.
 * Rows are named to the server by an ItemNew built from item id, owner and the worker's item type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Library.BaseTreeList;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.Library.BaseWorker
{
    public abstract class BaseWorker<T> : BackgroundWorker where T : NewItemEventArgs
    {
        protected ctrlBaseTreeList<T> m_treeList;
        protected ItemType m_itemType;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            e.Result = _Run((IList<T>)e.Argument);
        }

        protected abstract IList<T> _Run(IList<T> args);

        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            // Result throws when Error is set, and a failed run changes no row; _RunAfter runs
            // before base raises RunWorkerCompleted, so handlers already see updated rows and
            // CopyWorker's DragObj.
            if (e.Error == null)
                _RunAfter((IList<T>)e.Result);
            base.OnRunWorkerCompleted(e);
        }

        protected virtual IList<T> _RunAfter(IList<T> param)
        {
            foreach (T args in param)
                m_treeList.UpdateRow(args);
            return param;
        }

        protected void OnWorkerProgress(long bytesTransferred, long bytesTotal, string message)
        {
            // Long arithmetic, multiplied first: 1024 of 3000 bytes gives 102400 / 3000 = 34.
            ReportProgress((int)(bytesTransferred * 100 / bytesTotal), message);
        }

        protected ItemNew GetItemNew(T args)
        {
            return new ItemNew { ItemType = m_itemType, ItemId = args.ItemId, OwnerId = args.OwnerId };
        }
    }

    public abstract class LoadWorker<T> : BaseWorker<T> where T : NewItemEventArgs
    {
        private ITreeListHost<T> m_host;
        private DateTime m_lastLoad;

        public ITreeListHost<T> Host
        {
            get => m_host;
            set
            {
                m_host = value;
                m_treeList = value.TreeList;
            }
        }

        protected abstract IList<T> LoadDB(DateTime fromTimestamp);

        /// <summary>
        /// Asks only for what changed since the previous load started.
        /// </summary>
        protected override IList<T> _Run(IList<T> args)
        {
            // Taken before the query so changes made while LoadDB runs are asked for again next
            // time; m_lastLoad starts at DateTime.MinValue, so the first load gets everything.
            DateTime started = DateTime.Now;
            IList<T> items = LoadDB(m_lastLoad);
            m_lastLoad = started;
            return items;
        }
    }

    public abstract class DownloadWorker<T> : BaseWorker<T> where T : NewItemEventArgs
    {
        protected DownloadWorker()
        {
            // ReportProgress throws InvalidOperationException without this.
            WorkerReportsProgress = true;
        }

        protected abstract string Download(T args, bool ifRaiseProgress);

        protected abstract void CancelDownload();

        protected override IList<T> _Run(IList<T> args)
        {
            // One throwing download fails the whole run, so no row, even an already downloaded
            // one, is updated.
            foreach (T arg in args)
                arg.BinaryFilePath = Download(arg, WorkerReportsProgress);
            return args;
        }

        public void Cancel()
        {
            if (IsBusy)
                CancelDownload();
        }
    }

    public abstract class CopyWorker<T> : DownloadWorker<T> where T : NewItemEventArgs
    {
        public DataObject DragObj { get; private set; }

        protected abstract DataObject GetDragObj(IList<T> args);

        protected override IList<T> _RunAfter(IList<T> param)
        {
            // Built before the rows are updated, from rows whose BinaryFilePath is now set.
            DragObj = GetDragObj(param);
            return base._RunAfter(param);
        }
    }

    public abstract class CommentWorker<T> : BaseWorker<T> where T : NewItemEventArgs
    {
        public string Comment { get; set; }

        protected abstract T Update(T args, ItemNew itemNew);

        protected override IList<T> _Run(IList<T> args)
        {
            // ToList makes every Update run here on the worker thread rather than lazily later on
            // the UI thread.
            return args.Select(arg =>
            {
                ItemNew itemNew = GetItemNew(arg);
                itemNew.Comment = Comment;
                return Update(arg, itemNew);
            }).ToList();
        }
    }

    public abstract class MarkReadWorker<T> : BaseWorker<T> where T : NewItemEventArgs
    {
        protected override IList<T> _Run(IList<T> args)
        {
            foreach (T arg in args)
            {
                ItemNew itemNew = GetItemNew(arg);
                itemNew.IsKnown = itemNew.IsRead = true;
                ServerProvider.Server.ItemNewDB.Update(itemNew);
                // These are the rows' own Tag objects, so _RunAfter then redraws them unbolded.
                arg.ItemNewIsKnown = arg.ItemNewIsRead = true;
            }
            return args;
        }
    }

    public abstract class RemoveWorker<T> : BaseWorker<T> where T : NewItemEventArgs
    {
        protected override IList<T> _Run(IList<T> args)
        {
            foreach (T arg in args)
                ServerProvider.Server.ItemNewDB.Delete(GetItemNew(arg));
            return args;
        }

        /// <summary>
        /// Rows are removed instead of redrawn; if a delete throws, entries already deleted on the
        /// server keep their rows.
        /// </summary>
        protected override IList<T> _RunAfter(IList<T> param)
        {
            foreach (T arg in param)
                m_treeList.RemoveRow(arg);
            return param;
        }
    }
}
