/*
 * Defines an ApplicationException subtype that carries only a message.
 */
using System;

internal class CompareException : ApplicationException
  {
  public CompareException(
    string message
    ) : base(message)
    {
    }
  }
