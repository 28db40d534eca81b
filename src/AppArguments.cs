using System;
using System.Collections.Generic;

namespace ACL.Sys
{
	// Reads arguments written Name=value; names match ignoring case
	public class AppArguments
	{
		private readonly Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public AppArguments(string[] args)
		{
			foreach (var arg in args)
			{
				int split = arg.IndexOf('=');
				if (split > 0)
					Values[arg.Substring(0, split)] = arg.Substring(split + 1);
			}
		}

		// The named argument's value, or null where that name was not given
		public string this[string name]
		{
			get
			{
				Values.TryGetValue(name, out var value);
				return value;
			}
		}
	}
}
