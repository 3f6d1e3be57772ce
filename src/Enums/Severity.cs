namespace Prireto.Common.Core.Enums;

/// <summary>
///     Common severity levels for application processes.
///     Note the inconsistent use of Info vs Information. This is based on the parlance already in use.
/// </summary>
public enum Severity
{
    /// <summary>
    ///     Information that is used for debugging
    /// </summary>
    Debug,

    /// <summary>
    ///     Information that is  purely informational in nature.
    /// </summary>
    Info,

    /// <summary>
    ///     Potential issue in process.
    /// </summary>
    Warn,

    /// <summary>
    ///     Non-fatal failure during a process.
    /// </summary>
    Error,

    /// <summary>
    ///     Fatal failure which requires process steps to cease.
    /// </summary>
    Fatal,

    /// <summary>
    ///     Process completed successfully.
    /// </summary>
    Success
}
