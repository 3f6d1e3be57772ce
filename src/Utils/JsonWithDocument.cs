using System;
using System.Text.Json;

namespace Prireto.Common.Core.Utils
{
    /// <summary>
    /// Json class to optimize performance and avoid multiple parse action.
    /// </summary>
    public sealed class JsonWithDocument : IDisposable
    {
        /// <summary>
        /// Parses once so callers can reuse Document instead of parsing Json again.
        /// </summary>
        public JsonWithDocument(string json)
        {
            this.Json = json;
            // A null, empty or whitespace string leaves Document null; any other invalid JSON
            // throws here.
            this.Document = string.IsNullOrWhiteSpace(json) ? null : JsonDocument.Parse(json);
        }

        public string Json { get; }

        public JsonDocument Document { get; }

        /// <summary>
        /// The Json string stays usable after disposal; only the pooled document memory is
        /// released.
        /// </summary>
        public void Dispose()
        {
            Document?.Dispose();
        }
    }
}
