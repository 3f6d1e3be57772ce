/*
 * Checks and updates XML configuration text held in memory against a list of key/value pairs. Each
 * key is matched to an element's local name anywhere in the document. Both methods parse the
 * stored text afresh and never change it, so UpdateConfiguration returns a new string and repeated
 * calls do not build on each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;

namespace Prireto.Common.Core.Configuration
{
    public class MasterConfigController
    {
        private readonly ILogger<MasterConfigController> _logger;
        private readonly string _content;
        
        public MasterConfigController(string content, ILoggerFactory loggerFactory)
        {
            _content = content;
            _logger = loggerFactory.CreateLogger<MasterConfigController>();
        }

        /// <summary>
        /// Returns true as soon as one key has no element with that local name. Returns false when
        /// every key is found or the list is empty. XML that cannot be parsed is logged and also
        /// returns true.
        /// </summary>
        public bool NeedsUpdating(IList<KeyValuePair<string, string>> keyValuePairs)
        {
            bool requestResult = false;
            try
            {
                XDocument doc = XDocument.Parse(_content);
                foreach (var keyValuePair in keyValuePairs)
                {
                    var element = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == keyValuePair.Key);
                    if (element == null)
                    {
                        requestResult = true;
                        break;

                    }
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error parsing XML: {ex.Message}", ex.Message);
                return true; 
            }
            return requestResult;
        }

        public string UpdateConfiguration(IList<KeyValuePair<string, string>> keyValuePairs)
        {
            string requestResult;
            try
            {
                XDocument doc = XDocument.Parse(_content);
                foreach (var keyValuePair in keyValuePairs)
                {
                    // Only the first matching element in document order is updated. Namespaces
                    // play no part because only LocalName is compared.
                    var element = doc.Descendants().FirstOrDefault(e => e.Name.LocalName == keyValuePair.Key);
                    if (element != null)
                    {
                        element.Value = keyValuePair.Value;
                    }
                    else
                    {
                        // A missing key is appended as a new element under the first "mnp"
                        // element. When there is no such element, the key is not added.
                        var mnpSection = doc.Descendants()
                            .FirstOrDefault(e => e.Name.LocalName == "mnp");
                        mnpSection?.Add(new XElement(keyValuePair.Key, keyValuePair.Value));
                    }

                }
                requestResult = doc.ToString();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in UpdateConfiguration : {ex.Message}", ex.Message);
                // Any failure, such as content that cannot be parsed or a key that is not a valid
                // XML name, is logged and returns an empty string.
                return string.Empty; 
            }
            return requestResult;
            
        }
        
    }
}
