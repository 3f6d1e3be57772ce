/*
 * Records a row number together with the messages reported for it.
 */
namespace Prireto.Common.Core;

public class RowError
{
    public int RowNumber { get; set; }

    public IList<string> Messages { get; set; } = new List<string>();
}
