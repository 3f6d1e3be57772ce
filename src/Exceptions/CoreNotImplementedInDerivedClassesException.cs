/*
 * Thrown by base-class methods that a derived class must override. It carries only a message.
 */
namespace Prireto.Common.Core.Exceptions
{
    public class CoreNotImplementedInDerivedClassesException : ExceptionBase
    {
        public CoreNotImplementedInDerivedClassesException(string message)
            : base(message)
        { }
    }
}
