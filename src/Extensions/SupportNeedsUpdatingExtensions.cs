/*
 * Renders the Keys of an ISupportsNeedsUpdating object as one comma-separated line of snake_case
 * names, e.g. keys FirstName and Id give "first_name, id".
 */
using Prireto.Common.Core.Interfaces;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Prireto.Common.Core.Extensions
{
  /// <summary>
  /// SupportNeedsUpdatingExtensions
  /// </summary>
  public static class SupportNeedsUpdatingExtensions
  {
    /// <summary>
    /// GetKeys
    /// </summary>
    public static string GetKeys<T>(this T data) where T : ISupportsNeedsUpdating
    {
      var result = data.Keys.Select(item => item.ToSnakeCase());

      return string.Join(", ", result);
    }
  }
}
