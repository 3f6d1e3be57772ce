/*
 * Exception type for configuration lookup failures. Every constructor passes straight to
 * ExceptionBase, which records machine, thread and app domain details when the exception is
 * created. The NameValueCollection overloads add extra key/value details to AdditionalInformation.
 */
using System;
using System.Collections.Specialized;

namespace Prireto.Common.Core.Exceptions
{
    public class CoreConfigurationException : ExceptionBase
    {

        public CoreConfigurationException()
        {
        }


        public CoreConfigurationException(string message)
            : base(message)
        {

        }

        public CoreConfigurationException(string message, Exception inner)
            : base(message, inner)
        {

        }

        public CoreConfigurationException(NameValueCollection additionalInfo)
            : base(additionalInfo)
        {

        }

        public CoreConfigurationException(string message, NameValueCollection additionalInfo)
            : base(message, additionalInfo)
        {

        }


        public CoreConfigurationException(string message, NameValueCollection additionalInfo, Exception inner)
            : base(message, additionalInfo, inner)
        {

        }
    }
}
