/*
 * Exception base class that records where and under whom it was created. Every constructor
 * captures the machine name, the thread principal name, the app domain name and the local creation
 * time. Optional key/value details are copied into AdditionalInformation. Each environment lookup
 * is guarded separately, so a failure in one leaves a readable message in that field and stops
 * neither the other lookups nor construction.
 */
using System;
using System.Collections.Specialized;
using System.Security;
using System.Threading;

namespace Prireto.Common.Core.Exceptions
{
    /// <summary>
    /// Exeption baseclass that collects and registers debugging information
    /// </summary>
    [Serializable()]
    public class ExceptionBase : System.Exception
    {
        
        
        // Internal error message constants
        private const string PermissionDeniedMsg = "Permission to access this information has been denied.";
        /// <summary>
        /// Stored in place of the real value when a lookup fails with anything other than a
        /// SecurityException.
        /// </summary>
        private const string InfoAccessExceptionMsg = "Information could not be accessed.";

        /// <summary>
        /// These are placeholders until InitializeEnvironmentInformation runs. After any
        /// constructor finishes, these three fields hold either a real value or a fallback message.
        /// </summary>
        private string _machineName = "not_defined";
        private string _appDomainName = "not_defined";
        private string _threadIdentity = "not_defined";
        private readonly string _windowsIdentity = "not_defined";
        /// <summary>
        /// Local time taken when the field initialiser runs, which is at construction and not when
        /// the exception is thrown.
        /// </summary>
        private readonly DateTime _createdDateTime = DateTime.Now;
        /// <summary>
        /// This exception owns the collection. UpdateAdditionalInfo copies entries into it rather
        /// than keeping the caller's collection.
        /// </summary>
        private readonly NameValueCollection _additionalInformation = new NameValueCollection();


        // Public constructors
        public ExceptionBase()
        {
            InitializeEnvironmentInformation();
        }

        public ExceptionBase(string message)
            : base(message)
        {
            InitializeEnvironmentInformation();
        }       

        public ExceptionBase(string message, Exception inner)
            : base(message, inner)
        {
            InitializeEnvironmentInformation();
        }       

        /// <summary>
        /// No message is passed to the base, so Message holds the runtime's default text.
        /// </summary>
        public ExceptionBase(NameValueCollection additionalInfo)
        {
            this.InitializeEnvironmentInformation();
            this.UpdateAdditionalInfo(additionalInfo);
        }

        public ExceptionBase(string message, NameValueCollection additionalInfo)
            : base(message)
        {
            InitializeEnvironmentInformation();
            UpdateAdditionalInfo(additionalInfo);
        }
        public ExceptionBase(string message, NameValueCollection additionalInfo, Exception inner)
            : base(message, inner)
        {
            InitializeEnvironmentInformation();
            UpdateAdditionalInfo(additionalInfo);
        }



        public string MachineName
        {
            get { return _machineName; }
        }

        public DateTime CreatedDateTime
        {
            get { return _createdDateTime; }
        }

        public string AppDomainName
        {
            get { return _appDomainName; }
        }

        public string ThreadIdentityName
        {
            get { return _threadIdentity; }
        }

        public string WindowsIdentityName
        {
            get { return _windowsIdentity; }
        }

        public NameValueCollection AdditionalInformation
        {
            get { return _additionalInformation; }
        }

        // Private methods
        private void InitializeEnvironmentInformation()
        {
            // Get machine name
            try
            {
                // Each of the three lookups has its own try. A SecurityException stores
                // PermissionDeniedMsg, and any other failure stores InfoAccessExceptionMsg.
                this._machineName = System.Environment.MachineName;
            }
            catch (SecurityException)
            {
                this._machineName = PermissionDeniedMsg;
            }
            catch
            {
                this._machineName = InfoAccessExceptionMsg;
            }

            // Get identity of current thread principal
            try
            {
                // A missing principal and an empty identity name both store the fixed "not
                // accessible" text rather than an empty string.
                if (Thread.CurrentPrincipal != null && !String.IsNullOrEmpty(Thread.CurrentPrincipal.Identity?.Name))
                {
                    this._threadIdentity = Thread.CurrentPrincipal.Identity?.Name ?? string.Empty;
                }
                else
                {
                    this._threadIdentity = "Thread.CurrentPrincipal not accessible";
                }
            }
            catch (SecurityException)
            {
                this._threadIdentity = PermissionDeniedMsg;
            }
            catch
            {
                this._threadIdentity = InfoAccessExceptionMsg;
            }

            // Get application domain friendly name
            try
            {
                this._appDomainName = AppDomain.CurrentDomain.FriendlyName;
            }
            catch (SecurityException)
            {
                this._appDomainName = PermissionDeniedMsg;
            }
            catch
            {
                this._appDomainName = InfoAccessExceptionMsg;
            }
        }

        /// <summary>
        /// Null or empty collections are ignored. Otherwise NameValueCollection.Add appends every
        /// entry, and a duplicate key gains an extra value.
        /// </summary>
        private void UpdateAdditionalInfo(NameValueCollection additionalInfo)
        {
            if (additionalInfo != null && additionalInfo.Count > 0)
            {
                this._additionalInformation.Add(additionalInfo);
            }
        }





    }       // class



}           // namespace
