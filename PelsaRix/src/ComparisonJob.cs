using System;

#region class ComparisonJob
/// <summary>
/// A job that runs on a worker thread under a ProgressForm2; it reports
/// its progress to the form and always tells the form when it is done.
/// </summary>
abstract class ComparisonJob
{
	//---------------------------------------------------------------------
	/// <summary>
	/// How the job ended.
	/// </summary>
	public class JobResult
	{
		public bool Cancelled { get; internal set; }
		public bool Erroneous { get; internal set; }
		public string ExceptionType { get; internal set; }
		public string ExceptionMessage { get; internal set; }
		public string StackTrace { get; internal set; }
		public string Warnings { get; internal set; }
	}

	//---------------------------------------------------------------------
	private volatile bool cancelRequested = false;
	private volatile bool completed = false;
	private JobResult result = new JobResult();

	//---------------------------------------------------------------------
	public bool Completed
	{
		get { return completed; }
	}

	//---------------------------------------------------------------------
	public JobResult Result
	{
		get { return result; }
	}

	//---------------------------------------------------------------------
	protected bool CancelRequested
	{
		get { return cancelRequested; }
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// Asks the job to stop (also the comparison running in Excel); harmless once the job has completed.
	/// </summary>
	public void Cancel()
	{
		if (!completed)
		{
			cancelRequested = true;
			AppFlags.CancelRequested = true;
		}
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// Runs the job on the calling thread and finally releases the progress form.
	/// </summary>
	public void Start(ProgressForm2 pf)
	{
		try
		{
			pf.SetJob(this);
			Run(pf);
			result.Cancelled = cancelRequested;
		}
		catch (Exception e)
		{
			result.Erroneous = true;
			result.ExceptionType = e.GetType().ToString();
			result.ExceptionMessage = e.Message;
			result.StackTrace = e.StackTrace;
		}
		finally
		{
			completed = true;
			pf.MarkWorkerDone();
		}
	}

	//---------------------------------------------------------------------
	protected abstract void Run(ProgressForm2 pf);
}
#endregion
