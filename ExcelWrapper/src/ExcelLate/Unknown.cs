/*
 * Wraps any object without exposing any member of it; Sheets uses it for items that are neither a
 * worksheet nor a chart.
 */
using ExcelWrapperInterfaces;

namespace ExcelLate
{
	public class Unknown : ExcelWrapperInterfaces.Unknown
	{
		private object obj;

		public Unknown(object obj)
		{
			this.obj = obj;
		}
	}
}
