using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prireto.Common.Core.Converters
{
    /// <summary>
    /// Use this JsonConvert Class to read and write Null for nullable long values
    /// NewtonSoft Json sometimes sees NULL as invalid value and throws exception
    /// </summary>
    public class NullableLongConverter : JsonConverter<long?>
    {
        /// <summary>
        /// Writes an explicit JSON null for a missing value. A present value is written as a plain
        /// number.
        /// </summary>
        public override void WriteJson(JsonWriter writer, long? value, JsonSerializer serializer)
        {

            if (value.HasValue)
            {
                serializer.Serialize(writer, value.Value);
            }
            else
            {
                writer.WriteNull();
            }
        }

        public override long? ReadJson(JsonReader reader, Type objectType, long? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A null token is handled before JToken.Load, so it never reaches conversion.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // Other tokens, including numeric strings, are converted with the serializer's
            // settings. Values that cannot be converted throw.
            return JToken.Load(reader).ToObject<long?>(serializer);
        }
    }

}
