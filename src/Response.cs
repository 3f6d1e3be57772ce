/*
 * Immutable record carrying a message, its response level and a context string.
 */
using Prireto.Common.Core.Enums;

namespace Prireto.Common.Core;

public record Response(string Message, ResponseLevel ResponseLevel, string Context);
