using System;
using System.Drawing;
using System.Management;
using System.Windows.Forms;

#region class ComparisonException
/// <summary>
/// This class represents an exception which should be used
/// for a lucid custom message that is not to be regarded as an error,
/// but is just meant to abort further processing by raising an exception.
/// </summary>
class ComparisonException : ApplicationException
{
	//---------------------------------------------------------------------
	public ComparisonException(string message) : base(message)
	{
	}
}
#endregion

#region class RowHighlight
/// <summary>
/// The index of a result line and the color it is shown in.
/// </summary>
class RowHighlight
{
	//---------------------------------------------------------------------
	private int index;
	private Color color;

	//---------------------------------------------------------------------
	public int RowIndex
	{
		get { return index; }
	}

	//---------------------------------------------------------------------
	public Color HighlightColor
	{
		get { return color; }
	}

	//---------------------------------------------------------------------
	public RowHighlight(int index, Color color)
	{
		this.index = index;
		this.color = color;
	}
}
#endregion

#region class FilePair
/// <summary>
/// The paths of a pair of files that appear in both compared folders.
/// </summary>
class FilePair
{
	//---------------------------------------------------------------------
	private string leftPath;
	private string rightPath;

	//---------------------------------------------------------------------
	public FilePair(string leftPath, string rightPath)
	{
		this.leftPath = leftPath;
		this.rightPath = rightPath;
	}

	//---------------------------------------------------------------------
	public string LeftPath
	{
		get { return leftPath; }
	}

	//---------------------------------------------------------------------
	public string RightPath
	{
		get { return rightPath; }
	}
}
#endregion
