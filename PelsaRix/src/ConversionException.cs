using System;

/// <summary>
/// Exception class. Can be used to manually throw exception.
/// </summary>
class ConversionException:System.ApplicationException
{
    /// <summary>
    /// Initialize the detail message of this exception.
    /// </summary>
    /// <param name="detail">The detail message to be included for this exception.</param>
    public ConversionException(string detail):base(detail)
    {
    }
}
