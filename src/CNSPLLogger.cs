/*
 * Routes trace, info, warning and error messages to an ILogger, tagging each with a unit string
 * that carries the current managed thread id. Messages are passed as literal text, formatted with
 * arguments, or looked up by key through a ResourceHelper that Init builds. Init prefers the
 * resources of a model assembly when that assembly can be loaded. Most logging methods catch and
 * drop their own exceptions, so a bad format string, a missing resource or a logger fault does not
 * reach the caller. Helpers also dump exceptions with their inner chain, mapper pairs, and data
 * rows or records.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading;

using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;

using Quest.Compare.Schema.Common.Pl.Properties;
using Quest.Compare.Schema.Common.PlInterfaces;

using System.Data;


namespace Quest.Compare.Schema.Common.Pl
{
	public class CNSPLLogger : ICNSPLLogger
	{
		#region internal members

        /// <summary>
        /// Starts as the shared LoggerInstance, so an instance made with the parameterless
        /// constructor can still write before Init runs.
        /// </summary>
        private ILogger m_iLogger = Quest.Compare.General.Sys.Logger.LoggerInstance;
		/// <summary>
		/// Stays null until Init runs, and while it is null GetResString returns the key itself.
		/// </summary>
		private ResourceHelper	m_reshelper;

		#endregion

		#region constructor\destructor

		public CNSPLLogger() { }
		public CNSPLLogger(ILogger iLogger, Assembly assembly, string sResourseName)
		{
			Init(iLogger, assembly, sResourseName);
		}

		public void Init(ILogger iLogger, Assembly asmExecuting, string sResourseName)
		{
			// A null logger keeps the current one instead of clearing it.
			if (iLogger != null)
			{
				m_iLogger = iLogger;
			}

			// Assembly.Load throws rather than returning null when the assembly cannot be found;
			// an absent model assembly leaves the assembly passed in.
			Assembly asmDbModel = null;
			try { asmDbModel = Assembly.Load("Quest.Compare.Schema.DB2.DBModel"); }
			catch (System.IO.FileNotFoundException) { }
			// When the model assembly loads, its resource name replaces the one passed in, so the
			// name matches the assembly used on the next line.
			if (asmDbModel != null)
			{
				sResourseName = "Quest.Compare.Schema.DB2.DBModel.Properties.Resources.resources";
			}
			m_reshelper = new ResourceHelper(asmDbModel ?? asmExecuting, sResourseName);
		}

		#endregion

		#region ICNSPLLogger Members

		public ILogger	Logger
		{
			get { return m_iLogger; }
			set { m_iLogger = value; }
		}

		public string GetResString(string sKey)
		{
			return GetResString(sKey, null);
		}
		public string GetResString(string sKey, params object[] args)
		{
			// Returning the key lets the *Res methods still log something readable before Init has
			// been called.
			if (m_reshelper == null)
				return sKey;

			return m_reshelper.GetResString(sKey, args);
		}

		public void LogTrace(string sMessage)
		{
			WriteLog(sMessage, LogInfoLevel.Trace);
		}

		public void LogTrace(string sMessage, params object[] args)
		{
			try
			{
				// string.Format throws when a placeholder has no matching argument, and the catch
				// then drops the whole message rather than logging the raw text.
				LogTrace(string.Format(sMessage, args));
			}
			catch (Exception)
			{ }
		}

		public void LogTraceRes(string sIdMessage)
		{
			try
			{
				LogTrace(GetResString(sIdMessage));
			}
			catch (Exception)
			{ }
		}

		public void LogTraceRes(string sIdMessage, params object[] args)
		{
			try
			{
				LogTrace(string.Format(GetResString(sIdMessage), args));
			}
			catch (Exception)
			{ }
		}

		private static string UnitName()
		{
            // For example, thread 7 produces "Model. Thread: 7", which lets output from concurrent
            // threads be told apart.
            return string.Format("Model. Thread: {0}", Thread.CurrentThread.ManagedThreadId);
		}

		public void LogInfo(string sMessage)
		{
			WriteLog(sMessage, LogInfoLevel.Info);
		}
		public void LogInfo(string sMessage, params object[] args)
		{
			try
			{
				LogInfo(string.Format(sMessage, args));
			}
			catch (Exception)
			{ }
		}

		public void LogInfoRes(string sIdMessage)
		{
			try
			{
				LogInfo(GetResString(sIdMessage));
			}
			catch (Exception)
			{ }
		}

		public void LogInfoRes(string sIdMessage, params object[] args)
		{
			try
			{
				LogInfo(string.Format(GetResString(sIdMessage), args));
			}
			catch (Exception)
			{ }
		}

		public void LogWarning(string sMessage)
		{
			WriteLog(sMessage, LogInfoLevel.Warning);
		}

		public void LogWarning(string sMessage, params object[] args)
		{
			try
			{
				LogWarning(string.Format(sMessage, args));
			}
			catch (Exception)
			{ }
		}

		public void LogWarningRes(string sIdMessage)
		{
			try
			{
				LogWarning(GetResString(sIdMessage));
			}
			catch (Exception)
			{ }
		}

		public void LogWarningRes(string sIdMessage, params object[] args)
		{
			try
			{
				LogWarning(string.Format(GetResString(sIdMessage), args));
			}
			catch (Exception)
			{ }
		}

		public void LogError(string sMessage)
		{
			WriteLog(sMessage, LogInfoLevel.Error);
		}

		public void LogError(string sMessage, params object[] args)
		{
			try
			{
				LogError(string.Format(sMessage, args));
			}
			catch (Exception)
			{ }
		}

		public void LogErrorRes(string sIdMessage)
		{
			try
			{
				LogError(GetResString(sIdMessage));
			}
			catch (Exception)
			{ }
		}

		public void LogErrorRes(string sIdMessage, params object[] args)
		{
			try
			{
				LogError(string.Format(GetResString(sIdMessage), args));
			}
			catch (Exception)
			{ }
		}

		public void LogMapper(ICNSMapper iMapper)
		{
			// iMapper is used outside any try block, so an exception from this call propagates to
			// the caller.
			var aMappings = iMapper.GetCurrentMapping();
			// A null mapping and an empty mapping are treated alike and produce a single line.
			if (aMappings == null || aMappings.Count == 0)
			{
				// These texts come from the compiled Resources class directly, not from the
				// ResourceHelper chosen in Init.
				LogInfo(Resources.Log__MapperEmpty);
				return;
			}

			LogInfo(Resources.Log__MappingParams);
			foreach (var iMapperItem in aMappings)
			{
				LogInfo(string.Format("Mapped: {0} => {1}", iMapperItem.SourceID, iMapperItem.TargetID));
			}
		}

		#region Private Methods

		/// <summary>
		/// Writes the log.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="infoLevel">The info level.</param>
		private void WriteLog(string message, LogInfoLevel infoLevel)
		{
			try
			{
				// The Logger setter accepts null, and in that case messages are silently
				// discarded.
				if (m_iLogger != null)
				{

					m_iLogger.Write(message, infoLevel, UnitName());
				}
			}
			catch (Exception)
			{ }
        }

		#endregion

		public void LogException(Exception exc)
		{
			if (exc == null)
				return;

			try
			{
				LogInfo("vvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvv Exception vvvvvvvvvvvvvvvvvvvvvvvvvvvvvvv");

				// Always write the message.
				LogInfo(exc.Message);

				// For a thread abort only the message is written, and the stack trace and inner
				// chain are skipped.
				if (IsExceptionIsThreadAbortException(exc))
				{
					LogInfo("Exception is ThreadAbortException from CommandQueue.");
				}
				else
				{
					LogInfo("StackTrace : " + exc.StackTrace);
					// The outer exception counts as level 1, so the first inner exception is
					// written as level 2. An outer exception with two nested inner exceptions logs
					// levels 2 and 3.
					var iCurrLevel = 1;

					if (exc.InnerException != null)
					{
						var iCurrException = exc.InnerException;
						while (iCurrException != null)
						{
							++iCurrLevel;
							LogInfo("InnerException level " + iCurrLevel + " : " + iCurrException.Message);
							iCurrException = iCurrException.InnerException;
						}
					}
				}


				LogInfo("^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^");
			}
			catch (Exception)
			{ }
		}

		public void LogDataRow(DataRow row)
		{
			if (row == null)
				return;

			try
			{
				var sb = new StringBuilder();
				for (int i = 0; i < row.Table.Columns.Count; i++)
				{
					var sValue = row[i] == DBNull.Value ? "null" : row[i].ToString();
					// A value of 45 characters keeps its first 30 characters followed by "...",
					// giving 33 characters, so wide columns do not flood the log.
					if (sValue.Length > 30)
					{
						sValue = sValue.Remove(30, sValue.Length - 30) + "...";
					}
					sb.AppendFormat("{0} = {1}; ", row.Table.Columns[i].ColumnName, sValue);
				}

				LogInfo(string.Format("Table {0}. Row data: {1}", row.Table.TableName, sb));
			}
			catch (Exception)
			{ }
		}

		public void LogDataRecord(IDataRecord record)
		{
			if (record == null)
				return;

			try
			{
				var sb = new StringBuilder();
				for (int i = 0; i < record.FieldCount; i++)
				{
					// Both the DBNull check and the null check are made, so either form prints
					// "null" instead of throwing on ToString.
					var sValue = record.IsDBNull(i) || record[i] == null ? "null" : record[i].ToString();

					if (sValue.Length > 30)
					{
						sValue = sValue.Remove(30, sValue.Length - 30) + "...";
					}
					sb.AppendFormat("{0} = {1}; ", record.GetName(i), sValue);
				}

				LogInfo(string.Format("Record: {0}", sb));
			}
			catch (Exception)
			{ }
		}

		#endregion
        public bool IsExceptionIsThreadAbortException(Exception exc)
        {
            // The check is delegated to the shared helper, so LogException and other callers
            // classify exceptions the same way.
            return CommonPLHelper.IsExceptionIsThreadAbortException(exc);
        }
	}
}
