/*
 * Reads every record of a CSV file that has a header row into a list of TEntity, mapping columns
 * through the ClassMap type TMap registered on the reader. Parsing uses the current culture.
 * ToList runs inside the using blocks because the file, stream reader and CSV reader are all
 * disposed before returning.
 */
using CsvHelper;
using CsvHelper.Configuration;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Prireto.Common.Core.Utils
{
    public static class MTCsvHelper
    {
        public static IList<TEntity> ReadWithMap<TEntity, TMap>(string filePath)
            where TEntity : class
            where TMap : ClassMap
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    var csvConfig = new CsvConfiguration(CultureInfo.CurrentCulture)
                    {
                        HasHeaderRecord = true,
                    };

                    using (CsvReader csvReader = new CsvReader(sr, csvConfig))
                    {
                        csvReader.Context.RegisterClassMap<TMap>();
                        return csvReader.GetRecords<TEntity>().ToList();
                    }
                }
            }
        }
    }
}
