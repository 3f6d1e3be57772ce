/*
 * Copies a DataSet's tables, in collection order, into a new list; adding or removing list entries
 * leaves DataSet.Tables unchanged.
 */
using System.Collections.Generic;
using System.Data;

namespace Prireto.Common.Core.Extensions;

public static class DatSetExtensions
{
    public static IList<DataTable> GetListOfTables(this DataSet thisItem)
    {
        List<DataTable> retList = new List<DataTable>();
        // A DataSet with no tables gives an empty list.
        foreach (DataTable thisTable in thisItem.Tables)
        {
            retList.Add(thisTable);
        }

        return retList;
    }
}
