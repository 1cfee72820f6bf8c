/*
 * Static helpers shared by this layer: a PL logger and a resource helper both bound to this
 * assembly's resource file, a check for a command queue's thread abort, temp file naming and
 * cleanup, and equality checks for ICNSComparable objects, lists and dictionaries. Setting Logger
 * re-initialises whatever PL logger is current at that moment.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
	public class CommonPLHelper
	{
		static CommonPLHelper()
		{
			// Created with no ILogger; it gets one only when Logger is set.
			m_iplLogger = new CNSPLLogger( null, Assembly.GetExecutingAssembly(),c_sResourcesPath );
		}

		static private ICNSPLLogger m_iplLogger ;

		static public ICNSPLLogger PLLogger
		{
			get
			{
				return m_iplLogger;
			}
			set
			{
				m_iplLogger = value;
			}
		}

		static ILogger m_iLogger;
		static public ILogger Logger
		{
			get{ return m_iLogger; }
			set 
			{ 
				m_iLogger = value;
				m_iplLogger.Init( value, Assembly.GetExecutingAssembly(),c_sResourcesPath );
			}
		}

		static ResourceHelper m_resHelper;
		static public ResourceHelper ResHelper
		{
			get
			{
				if( m_resHelper == null )
				{
					m_resHelper = new ResourceHelper(Assembly.GetExecutingAssembly(),c_sResourcesPath);
				}

				return m_resHelper;
			}
		}

		/// <summary>
		/// Walks the InnerException chain recursively. Returns true at the first
		/// ThreadAbortException whose abort state is exactly the CommandQueue type, so an abort
		/// wrapped in other exceptions is still found.
		/// </summary>
		static public bool IsExceptionIsThreadAbortException(Exception exc)
		{
			ThreadAbortException threadAbort = exc as ThreadAbortException;
			if( threadAbort != null )
			{
				Type cmdQueueType = (Type)threadAbort.ExceptionState;
				if (cmdQueueType == typeof(Quest.Compare.General.Sys.CommandQueue))
				{	
					return true;
				}
			}

			if( exc.InnerException != null )
			{
				return IsExceptionIsThreadAbortException(exc.InnerException);
			}

			return false;
		}

		public const string c_sResourcesPath = "Quest.Compare.Schema.Common.Pl.Properties.Resources.resources";

		/// <summary>
		/// The name is "SC_", then a GUID in its default 36-character hyphenated form, then ".tmp",
		/// which is the shape the ClearTempFiles pattern matches.
		/// </summary>
		static public string GenerateTempFileName()
		{
			String sFile = Path.GetTempPath();
			sFile += "SC_" + Guid.NewGuid().ToString() + ".tmp";
			return sFile;
		}


		static public void ClearTempFiles()
		{
			try
			{
				// This deletes any SC files that are more than 7 days old
				String sTempDir = Path.GetTempPath();
				String[] saFiles = Directory.GetFiles(sTempDir, "SC_????????-????-????-????-????????????.tmp");
				foreach(String sFile in saFiles)
				{
					// Failures on one file are swallowed, so a locked or vanished file does not
					// stop the rest from being checked.
					try
					{
						FileInfo fi = new FileInfo(sFile);
						TimeSpan ts = DateTime.Now.Subtract(fi.CreationTime);
						// Days counts whole days only, so a file 6 days and 23 hours old gives 6
						// and is kept.
						if(ts.Days > 6)
						{
							File.Delete(sFile);
						}
					}
					catch(Exception)
					{}
				}
			}
			catch(Exception)
			{}
		}

		/// <summary>
		/// Two nulls are equal and one null is not. Otherwise the source must implement
		/// ICNSComparable, which decides equality against the target with the given settings, or an
		/// ArgumentException is thrown.
		/// </summary>
		static public bool ICNSComparableEquals(object oSource, object oTarget, ICNSPLSettings plSettings = null)
		{
			if (oSource == null)
			{
				if (oTarget == null)
					return true;
				else
					return false;
			}
			else
			{
				if (oTarget == null)
					return false;
			}

			ICNSComparable icnsComparableSource = oSource as ICNSComparable;
			if (icnsComparableSource != null)
			{
				return icnsComparableSource.IsEquals(oTarget, plSettings);
			}
			else
				throw new ArgumentException("Object must be ICNSComparable.", "oSource");
		}
		/// <summary>
		/// Exactly one null list gives false and two nulls give true. Otherwise items are compared
		/// pairwise in order without settings, so the same items in another order are unequal.
		/// </summary>
		static public bool ICNSComparableListsEquals(IList ilSource, IList ilTarget)
		{
			if((ilSource == null) ^ (ilTarget == null))
				return false;

			if(ilSource!= null)
			{
				if(ilSource.Count != ilTarget.Count)
					return false;
				for(int i = 0; i < ilSource.Count; i++)
				{
					if(!ICNSComparableEquals(ilSource[i], ilTarget[i]))
						return false;
				}
			}

			return true;
		}

		static public bool ICNSComparableListsEquals(IDictionary slSource, IDictionary slTarget)
		{
			if((slSource == null) ^ (slTarget == null))
				return false;

			if(slSource!= null)
			{
				if(slSource.Count != slTarget.Count)
					return false;
				// With equal counts, finding every source key in the target proves the key sets
				// match; each pair of values is then compared.
				foreach(object key in slSource.Keys)
				{
					if(!slTarget.Contains(key))
						return false;

					if(!ICNSComparableEquals(slSource[key], slTarget[key]))
						return false;
				}
			}

			return true;
		}
	}
}
