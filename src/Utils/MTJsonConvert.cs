/*
 * Wraps Newtonsoft.Json serialization and deserialization so that an exception is logged through
 * Serilog with the caller tag, the message and the input value, and the method then returns
 * default(T) or null instead of throwing. A null or default result can therefore mean either that
 * the input really encoded null or that the call failed, and only the log tells the two apart.
 */
using Newtonsoft.Json;
using Serilog;

namespace Prireto.Common.Core.Utils
{
    public static class MTJsonConvert
    {
        /// <summary>
        /// Uses Newtonsoft's global default settings, unlike DeserializeObjectWithSettings.
        /// </summary>
        public static T DeserializeObject<T>(string value, string caller = "")
        {
            var obj = default(T);
            try
            {
                obj = JsonConvert.DeserializeObject<T>(value);
            }
            catch (System.Exception ex)
            {
                // The complete input text is included in the log entry.
                Log.Logger.Error(ex, "MTJsonConvert.DeserializeObject -> caller=[{caller}], message=[{errorMessage}], value=[{jsonValue}]", caller, ex.Message, value);
            }

            return obj;
        }

        public static T DeserializeObjectWithSettings<T>(string value, JsonSerializerSettings settings, string caller = "")
        {
            var obj = default(T);
            try
            {
                obj = JsonConvert.DeserializeObject<T>(value, settings);
            }
            catch (System.Exception ex)
            {
                Log.Logger.Error(ex, "MTJsonConvert.DeserializeObjectWithSettings -> caller=[{caller}], message=[{errorMessage}], value=[{jsonValue}]", caller, ex.Message, value);
            }

            return obj;
        }

        /// <summary>
        /// pretty chooses between indented and compact output. The settings variant below always
        /// indents, and that argument overrides any Formatting set in the supplied settings.
        /// </summary>
        public static string SerializeJsonObject<T>(T value, bool pretty = true, string caller = "")
        {
            string serializedValue = null;
            try
            {
                serializedValue = JsonConvert.SerializeObject(value, pretty ? Formatting.Indented : Formatting.None);
            }
            catch (System.Exception ex)
            {
                Log.Logger.Error(ex, "MTJsonConvert.SerializeJsonObject -> caller=[{caller}], message=[{errorMessage}], value=[{jsonValue}]", caller, ex.Message, value);
            }

            return serializedValue;
        }

        public static string SerializeJsonObjectWithSettings<T>(T value, JsonSerializerSettings settings, string caller = "")
        {
            string serializedValue = null;
            try
            {
                serializedValue = JsonConvert.SerializeObject(value, Formatting.Indented, settings);
            }
            catch (System.Exception ex)
            {
                Log.Logger.Error(ex, "MTJsonConvert.SerializeJsonObjectWithSettings -> caller=[{caller}], message=[{errorMessage}], value=[{jsonValue}]", caller, ex.Message, value);
            }

            return serializedValue;
        }
    }
}
