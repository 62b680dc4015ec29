using System;
using System.Text;
using System.Threading;

/// <summary>
/// A job whose outcome is kept in a snapshot. Run runs it at once on the calling thread
/// (for the workbook comparison the COM worker thread, which owns the Excel objects).
/// </summary>
internal abstract class BackgroundTask
{
    private ProgressForm observer;
    private StringBuilder statusText;
    private bool finished;
    private TaskSnapshot snapshot;

    public bool IsFinished
    {
        get
        {
            return finished;
        }
    }

    public TaskSnapshot Snapshot
    {
        get
        {
            return snapshot;
        }
    }

    protected abstract int Execute();

    /// <summary>
    /// Clean-up hook called by the owner (after a cancel or before quitting), never after Execute.
    /// </summary>
    public virtual void OnFinished()
    {
    }

    /// <summary>
    /// Attaches the observer (null in batch mode), runs the task and tells the observer it is done.
    /// </summary>
    public void Run(ProgressForm form)
    {
        observer = form;
        statusText = null;
        AppFlags.CancelRequested = false;
        if (observer != null)
        {
            observer.AttachTask();
        }

        bool aborted = false;
        bool faulted = false;
        string errorMessage = null;
        int exitCode = -1;
        try
        {
            exitCode = Execute();
            aborted = AppFlags.CancelRequested;
        }
        catch (ThreadAbortException)
        {
            Thread.ResetAbort();
            aborted = true;
        }
        catch (Exception e)
        {
            // a cancel may surface as a fault of whatever was interrupted
            aborted = AppFlags.CancelRequested;
            faulted = !aborted;
            errorMessage = e.Message;
        }

        snapshot = new TaskSnapshot(aborted, faulted, errorMessage, exitCode, statusText == null ? null : statusText.ToString());
        finished = true;
        if (observer != null)
        {
            observer.TaskDone();
        }
    }

    protected void ReportProgress(string text, int percent)
    {
        if (observer != null)
        {
            observer.UpdateProgress(text, percent);
        }
    }

    protected void AppendStatus(string text)
    {
        if (statusText == null)
        {
            statusText = new StringBuilder(text);
        }
        else
        {
            statusText.Append(Environment.NewLine).Append(text);
        }
    }

    /// <summary>
    /// The outcome of a finished task.
    /// </summary>
    public sealed class TaskSnapshot
    {
        private readonly bool aborted;
        private readonly bool faulted;
        private readonly string errorMessage;
        private readonly int exitCode;
        private readonly string statusText;

        public TaskSnapshot(bool aborted, bool faulted, string errorMessage, int exitCode, string statusText)
        {
            this.aborted = aborted;
            this.faulted = faulted;
            this.errorMessage = errorMessage;
            this.exitCode = exitCode;
            this.statusText = statusText;
        }

        public bool Aborted
        {
            get { return aborted; }
        }

        public bool Faulted
        {
            get { return faulted; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public int ExitCode
        {
            get { return exitCode; }
        }

        // the lines given to AppendStatus, or null when there were none
        public string StatusText
        {
            get { return statusText; }
        }
    }
}
