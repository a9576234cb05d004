// Stand-in for Unity IAP's UnityEngine.Purchasing.Security namespace: src only imports it (receipt validation is not done here).
namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : System.Exception
	{
	}
}
