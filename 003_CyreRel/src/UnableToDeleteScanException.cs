/*
 * Declares an exception type with no state of its own; each constructor passes its arguments
 * straight to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CyreRel
{
	public class UnableToDeleteScanException : Exception
	{

		public UnableToDeleteScanException()
		{
		}

		public UnableToDeleteScanException(string message) : base(message)
		{
		}

		public UnableToDeleteScanException(string message, Exception innerException) : base (message, innerException)
		{
		}

		/// <summary>
		/// Lets an instance be rebuilt from serialized data through the base class.
		/// </summary>
		protected UnableToDeleteScanException(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}

	}

}
