/*
 * Checks that AppArguments splits each argument at its first equals sign, matches names ignoring
 * case, and gives null for absent names.
 */
using ACL.Sys;
using Xunit;

namespace VPosConsole.Tests
{
	public class AppArgumentsTests
	{
		[Fact]
		public void GivesValuesNullForAbsentAndEmptyForEmpty()
		{
			var arguments = new AppArguments(new[] { "UserName=ann", "password=", "DeviceID=a=b" });
			Assert.Equal("ann", arguments["UserName"]);
			Assert.Equal("", arguments["Password"]);
			Assert.Equal("a=b", arguments["deviceid"]);
			Assert.Null(arguments["TerminalID"]);
		}
	}
}
