/*
 * Application exception for license-key errors, with four constructors: a fixed default message, a
 * custom message, a message with inner exception, or a license error code's enum name.
 */
using System;

namespace Xceed.Utils.Licensing
{
	//Exception for Xceed License Manager
	class XceedLicenseManagerException: ApplicationException
	{
		public XceedLicenseManagerException()
			:base("Error reading the license key")
		{
		}
		public XceedLicenseManagerException(string message)
			:base(message)
		{
		}
		public XceedLicenseManagerException(string message, Exception inner)
			:base(message, inner)
		{
		}
		public XceedLicenseManagerException(LicenseErrorCode errorCode)
			:base(errorCode.ToString())
		{
		}
	}
}
