/*
 * Holds an error message and, through the second constructor, the exception behind it; Exception
 * stays null when the one-argument constructor is used.
 */
using System;

namespace IxriNo.Core.Storing.Controller;

public class ConversionErrorEventArgs
{
    public ConversionErrorEventArgs(string message)
    {
        Message = message;
    }

    public ConversionErrorEventArgs(string message, Exception exception)
    {
        Message = message;
        Exception = exception;
    }

    public string Message { get; set; }
    public Exception Exception { get; set; }
}
