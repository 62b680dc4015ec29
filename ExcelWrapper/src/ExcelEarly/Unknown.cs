/*
 * Wraps an arbitrary object without exposing any member of it; the reference is only stored.
 */
using ExcelWrapperInterfaces;

namespace ExcelEarly
{
	public class Unknown : ExcelWrapperInterfaces.Unknown
	{
		private object unknown;

		public Unknown(object unknown)
		{
			this.unknown = unknown;
		}
	}
}
