/*
 * Contract for types that expose a read-only string key.
 */
namespace Prireto.Common.Core.Interfaces;

public interface IHasKey
{
    string Key { get; }
}
