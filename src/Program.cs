using ANetEmvDesktopSdk;
using ANetEmvDesktopSdk.Common;
using ANetEmvDesktopSdk.Models;
using ANetEmvDesktopSdk.SDK;
using AuthorizeNet;
using AuthorizeNet.Api.Contracts.V1;
using AuthorizeNet.Api.Controllers;
using AuthorizeNet.Api.Controllers.Bases;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ACL.Sys;

namespace VPosConsole
{
    /// <summary>
    /// Console host that logs in, starts one USB chip sale and receives every reader, update and
    /// transaction callback from the SDK as the SdkListener.
    /// </summary>
    class Program : SdkListener
	{
		private readonly string UserName;
		private readonly string Password;
		private readonly string DeviceID;
		private readonly string TerminalID;

		static void Main(string[] args)
        {
			Trace.Listeners.Add(new ConsoleTraceListener());

			var app = new Program(new AppArguments(args));
			app.InitSDK();
        }

		private Program(AppArguments arguments)
        {
			// Each login value falls back to a built-in default when the named argument is absent;
			// the defaults only suit a demo account.
			UserName = arguments["UserName"] ?? "demo_merchant";
			Password = arguments["Password"] ?? "YOUR_PASSWORD";
			DeviceID = arguments["DeviceID"] ?? "vpos01";
			TerminalID = arguments["TerminalID"] ?? "11223344";
		}

		/*
		 * Initializes the Augustal Blue Terminal SDK for the first time
		 */
		private void InitSDK()
		{
			// Login must run first: it sets SdkEnvironment, which the launcher is built with, and
			// SessionToken, which getRequest puts on the request.
			LoginToSession();

			const string countryCode = "840";
			bool isLogValueSelected = true;
			bool isBTSelected = false;
			// The launcher is built with USB chosen (isBTSelected false), matching the USB
			// connection set next, so the BT callbacks below are not expected to fire.
			Launcher = new SdkLauncher(SdkEnvironment, countryCode, TerminalID, isLogValueSelected, isBTSelected);
			Launcher.setConnection(ConnectionMode.USB);

			// The sale runs on the reader's own thread through the listener callbacks; ReadLine
			// keeps the process alive until Enter, after which Main returns and the process ends.
			RunCapture(1.0M);
			Console.WriteLine("press enter to stop");
			Console.ReadLine();
		}

		/*
		 * Starts a capture request
		 */
		private void RunCapture(decimal amount)
		{
			createTransactionRequest createRequest = getRequest(amount);  // Create a request object
			// Passes this object as the listener, so all progress and result events come back to
			// the methods in the region below.
			Launcher.startQuickChipWithoutUI(createRequest, SDKTransactionType.AUTH_CAPTURE, this); // Start the transaction
		}

		private string SessionToken;
		private AuthorizeNet.Environment SdkEnvironment;
		private SdkLauncher Launcher;

		/*
		 * Returns a session token with mobile device login for future communication with Authorize.net APIs
		 */
		private void LoginToSession()
		{
			// Both the SDK launcher and the API controllers target the production gateway, so a
			// successful login and sale reach live accounts.
			SdkEnvironment = AuthorizeNet.Environment.PRODUCTION;
			ApiOperationBase<ANetApiRequest, ANetApiResponse>.RunEnvironment = SdkEnvironment;

			// Create sample request - base our request on the mobileDeviceLoginRequest API Model for v1 Service
			// https://apitest.authorize.net/xml/v1/schema/AnetApiSchema.xsd
			var loginRequest = new mobileDeviceLoginRequest()
			{
				merchantAuthentication = new merchantAuthenticationType()
				{ // Provide your sandbox environment specific mobileDeviceId
					name = UserName,
					Item = Password,
					mobileDeviceId = DeviceID,
					ItemElementName = ItemChoiceType.password
				},
			};
			// Then we create an instance of the mobileDeviceLogin controller with the mobileDeviceLoginRequest
			var controller = new mobileDeviceLoginController(loginRequest);

			// This next step executes our controller's ExecuteWithApiResponse to retrieve an INet.ApiResponse. For our sample, we use runEnvironment instead of Sandbox/Production
			mobileDeviceLoginResponse loginResponse = controller.ExecuteWithApiResponse();

			// No check is made on the response; if login fails, SessionToken stays null and
			// getRequest only logs it as missing.
			SessionToken = loginResponse.sessionToken;
		}

		/*
		 * Returns a create transaction request for authorizing
		 * with a capture. New sessionToken must be passed in with
		 * each new use of a session. Each session can only be used
		 * for one sale at a time.
		 *
		 * NOTE: IF YOU GET AN ERROR "missing required field(s)"
		 * OR "missing merchantAuthentication" YOU NEED TO INVESTIGATE
		 * RECREATING YOUR merchantAuthenticationType OBJECT.
		 */
		private createTransactionRequest getRequest(decimal amount)
		{
			// The invoice number is random in [1999999, 999999999), for example "48213507", so
			// repeated runs rarely reuse one, though duplicates are possible.
			var random = new Random();

			// The static MerchantAuthentication is set from the session token so calls not given
			// their own credentials use it; it must follow LoginToSession, or SessionToken is
			// still null.
			ApiOperationBase<ANetApiRequest, ANetApiResponse>.MerchantAuthentication = new merchantAuthenticationType()
			{
				Item = SessionToken,
				mobileDeviceId = DeviceID,
				ItemElementName = ItemChoiceType.sessionToken
			};

			// Create sample request - base our request on the createTransactionRequest API Model for v1 Service
			// https://apitest.authorize.net/xml/v1/schema/CustomerProfilesSchema.xsd
			var createRequest = new createTransactionRequest
			{
				transactionRequest = new transactionRequestType
				{
					// Set the amount here - in your own software this would be the shopping cart total
					amount = amount,
					transactionSettings = Array.Empty<settingType>(),
					retail = new transRetailInfoType
					{
						deviceType = "7",
						marketType = "2"
					},
					order = new orderType
					{
						description = "Windows SDK Order",
						invoiceNumber = Convert.ToString(random.Next(1999999, 999999999))
					},
					terminalNumber = TerminalID
				}
			};

			// Set up next MerchantAuthentication Item - change it after each request
			createRequest.merchantAuthentication = new merchantAuthenticationType()
			{
				Item = SessionToken,
				mobileDeviceId = DeviceID,
				ItemElementName = ItemChoiceType.sessionToken
			};

			// Logs only whether a token exists, never its value.
			Debug.Write("Session Token" + (string.IsNullOrEmpty(SessionToken) ? " missing" : " set"));
			return createRequest;
		}

		#region Interface method overrides
		public void BTConnected(BTDeviceInfo deviceInfo)
		{
			Debug.WriteLine("bt connected "+InfoForDevice(deviceInfo));
		}

		private static string InfoForDevice(BTDeviceInfo deviceInfo)
		{
			return deviceInfo.deviceName + " @" + deviceInfo.portName;
		}

		public void BTConnectionFailed()
		{
			Debug.WriteLine("bt connection failed");
		}

		public void BTPairedDevicesScanResult(List<BTDeviceInfo> iPairedDevicesList)
		{
			Debug.Write("bt paired devices");
			Debug.Indent();
			foreach (var deviceInfo in iPairedDevicesList)
				Debug.WriteLine(InfoForDevice(deviceInfo));
			Debug.Unindent();
		}

		public void hideCancelTransaction()
		{
			Debug.WriteLine("hide cancel transaction");
		}

		public void isAugustaReaderDeviceConnected(Dictionary<string, string> deviceInfo)
		{
			Debug.WriteLine("isAugustaReaderDeviceConnected");
		}

		public void OTAUpdateCompleted(Tuple<OTAUpdateResult, OTAUpdateResult> updateStatus, string errorMessage)
		{
			// Only Item1 of the result pair is logged; Item2 and errorMessage are ignored.
			var anyUpdateStatus = updateStatus.Item1;
			Debug.WriteLine($"ota update completed {anyUpdateStatus.status} {anyUpdateStatus.message}");
		}

		public void OTAUpdateProgress(double percentage, OTAUpdateType otaUpdateType)
		{
			Debug.WriteLine($"ota update {otaUpdateType} progress {percentage}%");
		}

		public void OTAUpdateRequired(Tuple<OTAUpdateResult, OTAUpdateResult> checkUpdateStatus, string errorMessage)
		{
			var anyUpdateStatus = checkUpdateStatus.Item1;
			Debug.WriteLine($"ota update required {anyUpdateStatus.status} {anyUpdateStatus.message}");
		}

		public void processCardCompletedWithStatus(bool status)
		{
			Debug.WriteLine($"completed status:{status}");
		}

		public void processCardProgress(TransactionStatus progress)
		{
			Debug.WriteLine($"progress {progress}");
		}

		public void readerDeviceInfo(Dictionary<string, string> deviceInfo)
		{
			Debug.WriteLine("reader info");
			Debug.Indent();
			foreach (var item in deviceInfo)
				Debug.WriteLine(item.Key + ": " + item.Value);
			Debug.Unindent();
		}

		public void requestSelectApplication(List<string> appList)
		{
			Debug.WriteLine("select app");
			Debug.Indent();
			foreach (var app in appList)
				Debug.WriteLine(app);
			Debug.Unindent();
		}

		public void transactionCanceled()
		{
			Debug.WriteLine("canceled");
		}

		public void transactionCompleted(createTransactionResponse response, bool isSuccess, string customerSignature, ErrorResponse errorResponse)
		{
			Debug.WriteLine($"completed success:{isSuccess}");
			// The response can be null on failure, so authcode and transid are only printed when a
			// transaction response is present.
			var resp = response?.transactionResponse;
			if (resp != null)
            {
				Debug.WriteLine("  authcode:"+resp.authCode+" transid:"+resp.transId);
            };
		}

		public void transactionStatus(TransactionStatus transactionStatus)
		{
			Debug.WriteLine($"status {transactionStatus}");
		}
		#endregion
	}
}
