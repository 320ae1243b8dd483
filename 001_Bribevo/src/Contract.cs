using System;
using System.Diagnostics;

namespace Bribevo
{
	/// <summary>
	/// Takes the place of System.Diagnostics.Contracts.Contract for code in Bribevo.* namespaces,
	/// so that preconditions throw their exception without the binary rewriter.
	/// </summary>
	internal static class Contract
	{
		public static void Requires<TException>(bool condition, string userMessage = null, string conditionText = null)
			where TException : Exception
		{
			System.Diagnostics.Contracts.__ContractsRuntime.Requires<TException>(condition, userMessage, conditionText);
		}

		[Conditional("CONTRACTS_FULL")]
		public static void Ensures(bool condition)
		{
		}
	}
}

namespace System.Diagnostics.Contracts
{
	/// <summary>
	/// The runtime class that the rewriter would weave in; it throws like <see cref="Bribevo.Gate.Requires{TException}"/>.
	/// </summary>
	internal static class __ContractsRuntime
	{
		public static void Requires<TException>(bool condition, string userMessage, string conditionText)
			where TException : Exception
		{
			Bribevo.Gate.Requires<TException>(condition, userMessage);
		}
	}
}
