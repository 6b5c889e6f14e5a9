/*
 * Web-request certificate policy accepting a server certificate only when the reported problem
 * code is zero.
 */
namespace Backup.core
{
	using System.Net;
	using System.Security.Cryptography.X509Certificates;

	public class MyPolicy : ICertificatePolicy 
	{
		public bool CheckValidationResult (ServicePoint srvPoint, X509Certificate certificate, 
			WebRequest request, int certificateProblem)
		{
			return certificateProblem == 0;
		}
	}
}
