// A plain stand-in for the Fiddler host program: the extension interfaces and helpers that the
// connection simulator calls, written from its callers. Not Fiddler's own code.
namespace Fiddler
{
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

	/// <summary>
	/// What every extension has: the host calls OnLoad after creating it, and OnBeforeUnload when
	/// its window closes.
	/// </summary>
	public interface IFiddlerExtension
	{
		void OnLoad();
		void OnBeforeUnload();
	}

	/// <summary>
	/// Sees every request before it is sent.
	/// </summary>
	public interface IAutoTamper : IFiddlerExtension
	{
		void AutoTamperRequestBefore(Session oSession);
	}

	/// <summary>
	/// Gets each QuickExec line; returns true when it handled it.
	/// </summary>
	public interface IHandleExecAction : IFiddlerExtension
	{
		bool OnExecAction(string sCommand);
	}

	/// <summary>
	/// The host version an extension asks for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class RequiredVersionAttribute : Attribute
	{
		public RequiredVersionAttribute(string version)
		{
		}
	}

	public static class Utilities
	{
		/// <summary>
		/// Splits a line on blanks; a double-quoted part stays one, without its quotes.
		/// </summary>
		public static string[] Parameterize(string sInput)
		{
			List<string> parts = new List<string>();
			foreach (Match m in Regex.Matches(sInput, "\"([^\"]*)\"|(\\S+)"))
				parts.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
			return parts.ToArray();
		}
	}
}
