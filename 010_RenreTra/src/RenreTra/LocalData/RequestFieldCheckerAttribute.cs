using System;

namespace RenreTra.LocalData;

/// <summary>
/// Names the request field a client's calls need and the message given when it is missing.
/// </summary>
[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method, AllowMultiple = true)]
public class RequestFieldCheckerAttribute : Attribute
{
    public string PropertyName { get; set; }

    public string ExceptionMessage { get; set; }
}
