/*
 * Exception type that carries only a message and adds no fields.
 */
using System;

namespace CyreRel
{
	public class InternetConnectionException : Exception
	{

		public InternetConnectionException(string message) : base(message)
		{
		}

	}

}
