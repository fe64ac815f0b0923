/*
 * Defines a serializable exception type that adds no fields of its own and only passes a message,
 * an inner exception or serialized data through to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace ScansTable
{
    [Serializable()]
    class CheckUserException : System.Exception
    {
        public CheckUserException() : base() { }
        public CheckUserException(string message) : base(message) { }
        public CheckUserException(string message, System.Exception innerException) : base(message, innerException) { }
        protected CheckUserException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
