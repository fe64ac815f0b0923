/*
 * Defines an exception type whose constructors forward an optional message and inner exception
 * directly to the base Exception, plus a serialization constructor.
 */
using System;

namespace CyreRel
{
    class CheckUserException : Exception
    {
        public CheckUserException ()
        {
        }

        public CheckUserException(string message): base(message)
        {
        }

        public CheckUserException(string message, Exception innerException): base(message,innerException)
        {
        }

        /// <summary>
        /// Used by the runtime to rebuild an instance from serialized data; being protected, only
        /// derived types can call it directly.
        /// </summary>
        protected CheckUserException (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
