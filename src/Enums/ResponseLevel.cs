namespace Prireto.Common.Core.Enums;

/// <summary>
///     Centralized enum type for commonly used Response levels.
/// </summary>
public enum ResponseLevel
{
    /// <summary>
    ///     Request completed successfully
    /// </summary>
    Success,

    /// <summary>
    ///     Request completed successfully with an essential message.
    /// </summary>
    Info,

    /// <summary>
    ///     Request completed successfully with warnings.
    /// </summary>
    Warning,

    /// <summary>
    ///     Request could not be processed.
    /// </summary>
    Error,
}
