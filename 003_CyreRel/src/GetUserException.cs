/*
 * Exception type that carries only a message and adds no fields.
 */
using System;

namespace CyreRel
{
	public class GetUserException : Exception
	{

		public GetUserException(string message) : base(message)
		{
		}

	}

}
