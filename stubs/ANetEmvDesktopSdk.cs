// Stand-in for the card reader's desktop SDK (ANetEmvDesktopSdk), a device's SDK that no registry serves.
// No reader, no network: the sale's answer comes from the request it is handed.
using System;
using System.Collections.Generic;
using System.Threading;
using ANetEmvDesktopSdk.Common;
using ANetEmvDesktopSdk.Models;
using AuthorizeNet.Api.Contracts.V1;

namespace ANetEmvDesktopSdk
{
	public enum ConnectionMode { USB }

	public enum SDKTransactionType { AUTH_CAPTURE }
}

namespace ANetEmvDesktopSdk.Common
{
	public enum TransactionStatus { WaitingForCard, ReadingCard, CardRead, Processing }

	public enum OTAUpdateType { Firmware, Config }
}

namespace ANetEmvDesktopSdk.Models
{
	public class BTDeviceInfo
	{
		public string deviceName;
		public string portName;
	}

	public class OTAUpdateResult
	{
		public bool status;
		public string message;
	}

	public class ErrorResponse { }
}

namespace ANetEmvDesktopSdk.SDK
{
	public interface SdkListener
	{
		void BTConnected(BTDeviceInfo deviceInfo);
		void BTConnectionFailed();
		void BTPairedDevicesScanResult(List<BTDeviceInfo> iPairedDevicesList);
		void hideCancelTransaction();
		void isAugustaReaderDeviceConnected(Dictionary<string, string> deviceInfo);
		void OTAUpdateCompleted(Tuple<OTAUpdateResult, OTAUpdateResult> updateStatus, string errorMessage);
		void OTAUpdateProgress(double percentage, OTAUpdateType otaUpdateType);
		void OTAUpdateRequired(Tuple<OTAUpdateResult, OTAUpdateResult> checkUpdateStatus, string errorMessage);
		void processCardCompletedWithStatus(bool status);
		void processCardProgress(TransactionStatus progress);
		void readerDeviceInfo(Dictionary<string, string> deviceInfo);
		void requestSelectApplication(List<string> appList);
		void transactionCanceled();
		void transactionCompleted(createTransactionResponse response, bool isSuccess, string customerSignature, ErrorResponse errorResponse);
		void transactionStatus(TransactionStatus transactionStatus);
	}

	public class SdkLauncher
	{
		private readonly string CountryCode;
		private readonly string TerminalID;
		private ConnectionMode Connection;

		public SdkLauncher(AuthorizeNet.Environment environment, string countryCode, string terminalId, bool isLogValueSelected, bool isBTSelected)
		{
			CountryCode = countryCode;
			TerminalID = terminalId;
		}

		public void setConnection(ConnectionMode connectionMode)
		{
			Connection = connectionMode;
		}

		// Returns at once; the sale runs on a foreground thread, which the process waits for
		public void startQuickChipWithoutUI(createTransactionRequest request, SDKTransactionType transactionType, SdkListener listener)
		{
			new Thread(() => RunSale(request, listener)).Start();
		}

		private void RunSale(createTransactionRequest request, SdkListener listener)
		{
			listener.readerDeviceInfo(new Dictionary<string, string>
			{
				["connection"] = Connection.ToString(),
				["countryCode"] = CountryCode,
				["terminalId"] = TerminalID
			});
			listener.transactionStatus(TransactionStatus.WaitingForCard);
			listener.processCardProgress(TransactionStatus.ReadingCard);
			listener.transactionStatus(TransactionStatus.CardRead);
			listener.hideCancelTransaction();
			listener.transactionStatus(TransactionStatus.Processing);
			listener.processCardCompletedWithStatus(true);

			// Approved only with a session token and an amount above 0
			var auth = request.merchantAuthentication;
			if (auth != null && auth.ItemElementName == ItemChoiceType.sessionToken && !string.IsNullOrEmpty(auth.Item)
				&& request.transactionRequest.amount > 0)
			{
				var random = new Random();
				// The auth code and transaction ID here are random numbers, six and eleven digits
				// long, made in process; in a real sale they come back from the gateway.
				var transaction = new transactionResponse { authCode = random.Next(100000, 999999).ToString(), transId = random.NextInt64(10000000000, 99999999999).ToString() };
				listener.transactionCompleted(new createTransactionResponse { transactionResponse = transaction }, true, null, null);
			}
			else
				listener.transactionCompleted(null, false, null, new ErrorResponse());
		}
	}
}
