/*
 * Tests the console program from outside and inside. One test starts the built program as a child
 * process with chosen arguments and checks its printed output for an approved and a declined sale.
 * The other builds the program's listener object by reflection, calls the callbacks a sale never
 * reaches, and checks what they write through Trace.
 */
using ACL.Sys;
using ANetEmvDesktopSdk.Common;
using ANetEmvDesktopSdk.Models;
using ANetEmvDesktopSdk.SDK;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace VPosConsole.Tests
{
	public class ProgramTests
	{
		// Runs the built program as the README's start command does, with standard input closed
		private static string Run(params string[] args)
		{
			// Input is redirected so that it can be closed below: any console read in the program
			// then meets end of input instead of waiting for a keystroke.
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "VPosConsole.dll"));
			foreach (var arg in args)
				start.ArgumentList.Add(arg);
			using var process = Process.Start(start);
			process.StandardInput.Close();
			// Output is read to the end before WaitForExit, so a full output pipe cannot leave
			// both processes waiting on each other.
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}

		[Fact]
		public void SaleIsApprovedWithLoginAndDeclinedWithout()
		{
			// A name, password and device ID let the login stub issue a token, and the SDK stub
			// approves only with one; the terminal ID comes back through readerDeviceInfo.
			string approved = Run("UserName=ann", "Password=secret", "DeviceID=dev1", "TerminalID=5550001");
			Assert.Contains("Session Token set", approved);
			Assert.Contains("terminalId: 5550001", approved);
			Assert.Contains("completed success:True", approved);
			Assert.Matches(@"authcode:\d+ transid:\d+", approved);

			// An empty password gets no token, so the sale is declined and no codes are printed.
			string declined = Run("Password=");
			Assert.Contains("Session Token missing", declined);
			Assert.Contains("completed success:False", declined);
			Assert.DoesNotContain("authcode", declined);
		}

		/// <summary>
		/// Collects everything written to Trace while it is registered into one buffer, for the
		/// asserts below.
		/// </summary>
		private class CatchingListener : TraceListener
		{
			public readonly StringBuilder Lines = new StringBuilder();
			public override void Write(string message) => Lines.Append(message);
			public override void WriteLine(string message) => Lines.AppendLine(message);
		}

		[Fact]
		public void CallbacksASaleDoesNotMakeAreLogged()
		{
			var type = typeof(AppArguments).Assembly.GetType("VPosConsole.Program");
			// Program is not public, so it is found by name and built through its non-public
			// constructor, here with no arguments given.
			var listener = (SdkListener)Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { new AppArguments(new string[0]) }, null);
			var device = new BTDeviceInfo { deviceName = "reader", portName = "COM3" };
			var result = new OTAUpdateResult { status = true, message = "done" };
			var results = Tuple.Create(result, new OTAUpdateResult());
			var catching = new CatchingListener();
			// Trace.Listeners is shared by the whole process, so the catcher is removed in
			// finally, even if a callback throws.
			Trace.Listeners.Add(catching);
			try
			{
				listener.BTConnected(device);
				listener.BTConnectionFailed();
				listener.BTPairedDevicesScanResult(new List<BTDeviceInfo> { device });
				listener.OTAUpdateCompleted(results, null);
				listener.OTAUpdateProgress(50, OTAUpdateType.Firmware);
				listener.OTAUpdateRequired(results, null);
				listener.requestSelectApplication(new List<string> { "VISA CREDIT" });
				listener.transactionCanceled();
				listener.isAugustaReaderDeviceConnected(new Dictionary<string, string>());
			}
			finally
			{
				Trace.Listeners.Remove(catching);
			}
			string lines = catching.Lines.ToString();
			Assert.Contains("bt connected reader @COM3", lines);
			Assert.Contains("bt connection failed", lines);
			Assert.Contains("bt paired devices", lines);
			// Only the first result of the pair is expected in the text: status True and message
			// "done".
			Assert.Contains("ota update completed True done", lines);
			Assert.Contains("ota update Firmware progress 50%", lines);
			Assert.Contains("ota update required True done", lines);
			Assert.Contains("VISA CREDIT", lines);
			Assert.Contains("canceled", lines);
			Assert.Contains("isAugustaReaderDeviceConnected", lines);
		}
	}
}
