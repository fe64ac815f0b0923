using System;
using System.Runtime.Serialization;

namespace CyreRel
{
	public class GetUserException : Exception
	{

		public GetUserException()
		{
		}

		public GetUserException(string message) : base(message)
		{
		}

		public GetUserException(string message, Exception innerException) : base (message, innerException)
		{
		}

		protected GetUserException(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}

	}

}
