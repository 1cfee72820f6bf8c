/*
 * Serves this library's resource texts through one shared ResourceHelper over its own assembly,
 * and holds the line break those texts use.
 */
using Quest.Compare.General.Sys;

namespace Quest.Compare.CommonPLHelper
{
	/// <summary>
	/// The resource texts of this library.
	/// </summary>
	public static class ResHelper
	{
		/// <summary>
		/// When no args are given, the text comes back unformatted, so any braces in it stay as
		/// they are.
		/// </summary>
		public static string GetResString(string sKey, params object[] args)
		{
			return m_resHelper.GetResString(sKey, args);
		}

		private static readonly ResourceHelper m_resHelper = new ResourceHelper(typeof(ResHelper).Assembly,
			Quest.Compare.Schema.Common.Pl.CommonPLHelper.c_sResourcesPath);
	}

	public static class TextConstants
	{
		public const string TextDelimiter_NewLine = "\r\n";
	}
}
