// Stand-in for the payment gateway's API client (AuthorizeNet), which no registry here serves.
// In-process, no network: login gives a new session token for full credentials, none otherwise.
using System;
using AuthorizeNet.Api.Contracts.V1;

namespace AuthorizeNet
{
	public enum Environment { PRODUCTION }
}

namespace AuthorizeNet.Api.Controllers.Bases
{
	public class ApiOperationBase<TQ, TS>
	{
		public static Environment RunEnvironment;
		public static merchantAuthenticationType MerchantAuthentication;
	}
}

namespace AuthorizeNet.Api.Contracts.V1
{
	public enum ItemChoiceType { password, sessionToken }

	public class merchantAuthenticationType
	{
		public string name;
		public string Item;
		public string mobileDeviceId;
		public ItemChoiceType ItemElementName;
	}

	public class ANetApiRequest
	{
		public merchantAuthenticationType merchantAuthentication;
	}

	public class ANetApiResponse { }

	public class mobileDeviceLoginRequest : ANetApiRequest { }

	public class mobileDeviceLoginResponse : ANetApiResponse
	{
		public string sessionToken;
	}

	public class settingType { }

	public class transRetailInfoType
	{
		public string deviceType;
		public string marketType;
	}

	public class orderType
	{
		public string description;
		public string invoiceNumber;
	}

	public class transactionRequestType
	{
		public decimal amount;
		public settingType[] transactionSettings;
		public transRetailInfoType retail;
		public orderType order;
		public string terminalNumber;
	}

	public class createTransactionRequest : ANetApiRequest
	{
		public transactionRequestType transactionRequest;
	}

	public class transactionResponse
	{
		public string authCode;
		public string transId;
	}

	public class createTransactionResponse : ANetApiResponse
	{
		public transactionResponse transactionResponse;
	}
}

namespace AuthorizeNet.Api.Controllers
{
	public class mobileDeviceLoginController
	{
		private readonly mobileDeviceLoginRequest Request;

		public mobileDeviceLoginController(mobileDeviceLoginRequest request)
		{
			Request = request;
		}

		// A name, password and device ID give a new token; anything less gives none
		public mobileDeviceLoginResponse ExecuteWithApiResponse()
		{
			var auth = Request.merchantAuthentication;
			bool valid = auth != null && !string.IsNullOrEmpty(auth.name) && auth.ItemElementName == ItemChoiceType.password
				&& !string.IsNullOrEmpty(auth.Item) && !string.IsNullOrEmpty(auth.mobileDeviceId);
			// The token is a new GUID written as 32 hex digits, and the credentials are only
			// checked for being present, with no call to the gateway as the real controller makes.
			return new mobileDeviceLoginResponse { sessionToken = valid ? Guid.NewGuid().ToString("N") : null };
		}
	}
}
