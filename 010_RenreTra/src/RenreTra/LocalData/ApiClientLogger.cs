using Microsoft.Extensions.Logging;

namespace RenreTra.LocalData;

/// <summary>
/// Static logger source of the API clients; GetStaticLogger gives null until a factory is set.
/// </summary>
public static class ApiClientLogger
{
    public static ILoggerFactory? LoggerFactory { get; set; }

    public static ILogger? GetStaticLogger<T>() => LoggerFactory?.CreateLogger<T>();
}
