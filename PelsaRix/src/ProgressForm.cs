using System.Windows.Forms;

/// <summary>
/// The modal progress window of a BackgroundTask: the window of ProgressForm2. CompletedCallback runs
/// once the window is shown; progress is posted from the worker; TaskDone closes the window;
/// Cancel (closing the window before the task is done) sets the global cancel flag.
/// </summary>
internal class ProgressForm : ProgressForm2
{
    private volatile bool cancelRequested;
    private volatile bool taskDone;

    public ProgressForm()
    {
        FormClosing += RequestCancel;
    }

    public MethodInvoker CompletedCallback
    {
        set { CompletionCallback = value; }
    }

    /// <summary>
    /// Called by the task before it runs: a cancel asked for before still counts.
    /// </summary>
    public void AttachTask()
    {
        if (cancelRequested)
        {
            AppFlags.CancelRequested = true;
        }
    }

    public void TaskDone()
    {
        taskDone = true;
        MarkWorkerDone();
    }

    private void RequestCancel(object sender, FormClosingEventArgs e)
    {
        if (!taskDone)
        {
            cancelRequested = true;
            AppFlags.CancelRequested = true;
        }
    }
}
