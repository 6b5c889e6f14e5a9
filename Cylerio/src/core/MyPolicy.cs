/*
 * Certificate policy that accepts a server certificate only when the reported problem code is
 * zero.
 */
using System.Net;   
using System.Security.Cryptography.X509Certificates;

namespace Cylerio.core
{
	/// <summary>
	/// Summary description for MyPolicy.
	/// </summary>
	public class MyPolicy : ICertificatePolicy
	{
		public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int   certificateProblem)    
		{
			return certificateProblem == 0; 
		}
	}
}
