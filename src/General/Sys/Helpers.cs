using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;

using Quest.Compare.General.SysInterfaces;

namespace Quest.Compare.General.Sys
{
	public static class TypeHelper
	{
		/// <summary>
		/// A sentinel that is never a real value, for "not set yet" where null is a valid value.
		/// </summary>
		public static readonly object EmptyObject = new object();
	}

	/// <summary>
	/// Reads the strings of one embedded .resources table of an assembly.
	/// </summary>
	public class ResourceHelper
	{
		public ResourceHelper(Assembly assembly, string sResourcesName)
		{
			// A missing table leaves the helper empty, so every key comes back as itself.
			Stream stream = assembly == null ? null : assembly.GetManifestResourceStream(sResourcesName);
			if (stream == null)
				return;
			using (ResourceReader reader = new ResourceReader(stream))
			{
				foreach (DictionaryEntry entry in reader)
					m_htStrings[entry.Key] = entry.Value as string;
			}
		}

		/// <summary>
		/// The text of the key, or the key itself when the table has no such string.
		/// </summary>
		public string GetResString(string sKey)
		{
			return m_htStrings[sKey] as string ?? sKey;
		}

		public string GetResString(string sKey, params object[] args)
		{
			string sText = GetResString(sKey);
			return args == null || args.Length == 0 ? sText : string.Format(sText, args);
		}

		private readonly Hashtable m_htStrings = new Hashtable();
	}

	/// <summary>
	/// The shared default logger: writes each entry to System.Diagnostics.Trace.
	/// </summary>
	public class Logger : ILogger
	{
		public static ILogger LoggerInstance
		{
			get { return m_iInstance; }
		}

		public void Write(string sMessage, LogInfoLevel indLevel)
		{
			Trace.WriteLine(sMessage, indLevel.ToString());
		}

		public void Write(string sMessage, LogInfoLevel indLevel, string sUnit)
		{
			Trace.WriteLine(sUnit + ": " + sMessage, indLevel.ToString());
		}

		private static readonly ILogger m_iInstance = new Logger();
	}

	/// <summary>
	/// Marks a member that callers should not use; the text names what to use instead.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class DoNotUseAttribute : Attribute
	{
		public DoNotUseAttribute(string sUseInstead)
		{
			m_sUseInstead = sUseInstead;
		}

		public string UseInstead
		{
			get { return m_sUseInstead; }
		}

		private readonly string m_sUseInstead;
	}

	/// <summary>
	/// Base of an index kept in a hybrid dictionary.
	/// </summary>
	public class HashIndex
	{
		public HashIndex()
		{
		}

		protected HybridDictionary m_hdIndex = new HybridDictionary();
	}
}
