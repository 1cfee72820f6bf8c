/*
 * Declares the log levels, the logger contract, an assertion switch and a named-object contract.
 */
namespace Quest.Compare.General.SysInterfaces
{
	public enum LogInfoLevel
	{
		/// <summary>
		/// Logger writes indLevel.ToString() as the Trace category, so renaming a member changes
		/// that text.
		/// </summary>
		Trace,
		Info,
		Warning,
		Error,
		LogInformationContent
	}

	public interface ILogger
	{
		void Write(string sMessage, LogInfoLevel indLevel);
		void Write(string sMessage, LogInfoLevel indLevel, string sUnit);
	}

	public static class AssertConfig
	{
		/// <summary>
		/// Turns the library's debug assertions on.
		/// </summary>
		public static bool SwitchOn;
	}

	public interface INamedObject
	{
		string Name { get; set; }
	}
}
