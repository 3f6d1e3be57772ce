namespace Prireto.Common.Core.Utils;

public static class CompareHelper
{
    /// <summary>
    /// Whether two property values are equal; two nulls count as equal.
    /// </summary>
    public static bool CompareEqual(object? source, object? target)
    {
        return Equals(source, target);
    }
}
