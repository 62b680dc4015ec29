/*
 * Holds the inputs of one folder comparison as fixed values. StartWorker in CompareForm builds it
 * on the UI thread from the form's text boxes and passes it as the start argument of the worker
 * thread, where RunWorker hands it to ComparisonRun. Every field is set only in the constructor
 * and exposed through a read-only property, so the worker never reads the form's controls.
 */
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

	private string leftFolder;
	private string rightFolder;
	private string keyColumnText;
	private string keyRowText;
	private List<string> optionLines;
	private ComparisonForm.SummaryFlags options;

	//---------------------------------------------------------------------
	public string LeftFolder
	{
		get { return leftFolder; }
	}

	//---------------------------------------------------------------------
	public string RightFolder
	{
		get { return rightFolder; }
	}

	//---------------------------------------------------------------------
	public string KeyColumnText
	{
		get { return keyColumnText; }
	}

	//---------------------------------------------------------------------
	public string KeyRowText
	{
		get { return keyRowText; }
	}

	//---------------------------------------------------------------------
	public List<string> OptionLines
	{
		get { return optionLines; }
	}

	//---------------------------------------------------------------------
	public ComparisonForm.SummaryFlags Options
	{
		get { return options; }
	}

	//---------------------------------------------------------------------
	public ComparisonRequest(
		string leftFolder,
		string rightFolder,
		string keyColumnText,
		string keyRowText,
		List<string> optionLines,
		ComparisonForm.SummaryFlags options
		)
	{
		this.leftFolder = leftFolder;
		this.rightFolder = rightFolder;
		this.keyColumnText = keyColumnText;
		this.keyRowText = keyRowText;
		// The option list is stored by reference, not copied, so later changes to that list by its
		// owner show up here too.
		this.optionLines = optionLines;
		this.options = options;
	}
}
#endregion
