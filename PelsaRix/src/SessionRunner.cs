using System;
using System.Threading;

/// <summary>
/// Runs the update download (UpdateDownloadTask) on a thread of its own while the progress form is shown.
/// </summary>
class SessionRunner
{
    private ProgressForm progressForm;
    private UpdateDownloadTask task;

    public SessionRunner(
        ProgressForm form,
        string updateFileUrl,
        string userAgent,
        string proxyServerPort,
        string proxyUser,
        string proxyPassword,
        string scoreFileUrl,
        string sourceDictFileUrl,
        string targetDictFileUrl)
    {
        progressForm = form;
        task = new UpdateDownloadTask(updateFileUrl, userAgent, proxyServerPort, proxyUser, proxyPassword,
            scoreFileUrl, sourceDictFileUrl, targetDictFileUrl);
    }

    /// <summary>
    /// Starts the download; the progress form's CompletedCallback. The task closes the form when it ends.
    /// </summary>
    public void Start()
    {
        Thread thread = new Thread(new ThreadStart(Run));
        thread.IsBackground = true;
        thread.Start();
    }

    private void Run()
    {
        task.Run(progressForm);
    }

    /// <summary>
    /// Whether the download ended and left its result.
    /// </summary>
    public bool IsDone
    {
        get { return task.IsFinished && task.Snapshot != null; }
    }

    /// <summary>
    /// The result of the download.
    /// </summary>
    public BackgroundTask.TaskSnapshot Result
    {
        get { return task.Snapshot; }
    }
}
