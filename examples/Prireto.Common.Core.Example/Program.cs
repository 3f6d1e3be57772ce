/*
 * Shows the library end to end: it reads app settings and one configuration value, then prints a
 * snake-case conversion, a quarter end, a percentage and per-batch results joined as CSV.
 */
using Prireto.Common.Core.Configuration;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;

var settings = AppSettingsHelper.Get();
Console.WriteLine($"Application: {settings.ApplicationName} {settings.ApplicationVersion}");
Console.WriteLine($"Greeting: {ConfigurationHelper.GetStringValue("Application", "Greeting")}");
Console.WriteLine($"Snake case: {"OrderLineNumber".ToSnakeCase()}");
Console.WriteLine($"End of quarter: {new DateTime(2026, 12, 14).EndOfQuarter():yyyy-MM-dd}");
Console.WriteLine($"Percentage: {2.ToPercentage(3)} %");
Console.WriteLine($"Batches of 2: {Batch.Load(new[] { 1, 2, 3, 4, 5 }, 2, batch => new[] { batch.Count }).ToList().ToCsvString()}");
