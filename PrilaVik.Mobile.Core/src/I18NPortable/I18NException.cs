/*
 * Localization exception that passes its message and optional inner exception to Exception.
 */
using System;

namespace I18NPortable
{
	public class I18NException : Exception
	{
		public I18NException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}

}
