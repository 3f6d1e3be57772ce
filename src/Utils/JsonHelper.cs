/*
 * Builds Newtonsoft.Json settings that write indented JSON with snake_case property names and
 * dictionary keys, and that write enums as snake_case strings while still accepting integer enum
 * values when reading. Each call returns a new settings instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;

namespace Prireto.Common.Core.Utils
{
    public static class JsonHelper
    {
        public static JsonSerializerSettings SnakeCaseSettings()
        {
            return new JsonSerializerSettings()
            {
                ContractResolver = new DefaultContractResolver()
                {
                    NamingStrategy = new SnakeCaseNamingStrategy()
                    {
                        ProcessDictionaryKeys = true
                    }
                },
                Converters = new List<JsonConverter>()
                {
                    new Newtonsoft.Json.Converters.StringEnumConverter(new SnakeCaseNamingStrategy(), true)
                },
                Formatting = Formatting.Indented
            };
        }
    }
}
