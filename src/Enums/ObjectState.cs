/*
 * Marks whether an object was read, created, updated or deleted.
 */
namespace Prireto.Common.Core.Enums;

public enum ObjectState
{
  Read,
  Created,
  Updated,
  Deleted,
}
