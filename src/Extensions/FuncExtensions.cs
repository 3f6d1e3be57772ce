/*
 * Negates a predicate by wrapping it in a lambda that inverts its result.
 */
using JetBrains.Annotations;
using System;

namespace Prireto.Common.Core.Extensions;

public static class FuncExtensions
{
    public static Func<T, bool> Not<T>([NotNull] this Func<T, bool> predicate)
    {
        return value => !predicate(value);
    }
}
