using System.Collections.Generic;
using System.Management;
using System.Windows.Forms;

#region class ComparisonRequest
/// <summary>
/// This class holds the parameters of a folder comparison.
/// </summary>
sealed class ComparisonRequest
{
	//---------------------------------------------------------------------

	private string root1;
	private string root2;
	private string rootTentmost;
	private string rootBentmost;
	private List<string> ignoreFilters;
	private ComparisonForm.SummaryFlags options;

	//---------------------------------------------------------------------
	public string LeftFolder
	{
		get { return root1; }
	}

	//---------------------------------------------------------------------
	public string RightFolder
	{
		get { return root2; }
	}

	//---------------------------------------------------------------------
	public string ExcludeNames
	{
		get { return rootTentmost; }
	}

	//---------------------------------------------------------------------
	public string ExcludeIndices
	{
		get { return rootBentmost; }
	}

	//---------------------------------------------------------------------
	public List<string> FileNames
	{
		get { return ignoreFilters; }
	}

	//---------------------------------------------------------------------
	public ComparisonForm.SummaryFlags Options
	{
		get { return options; }
	}

	//---------------------------------------------------------------------
	public ComparisonRequest(
		string root1,
		string root2,
		string rootTentmost,
		string rootBentmost,
		List<string> ignoreFilters,
		ComparisonForm.SummaryFlags options
		)
	{
		this.root1 = root1;
		this.root2 = root2;
		this.rootTentmost = rootTentmost;
		this.rootBentmost = rootBentmost;
		this.ignoreFilters = ignoreFilters;
		this.options = options;
	}
}
#endregion
