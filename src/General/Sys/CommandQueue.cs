using System;
using System.Collections.Generic;
using System.Threading;

using Quest.Compare.General.SysInterfaces;

namespace Quest.Compare.General.Sys
{
	/// <summary>
	/// Runs commands one at a time, in the order they were queued, on one named background thread.
	/// In sync thread mode a command runs at once on the caller's thread instead.
	/// </summary>
	public class CommandQueue : ICommandQueue, IDisposable
	{
		#region Construction
		public CommandQueue(string sThreadName)
		{
			m_sThreadName = sThreadName;
		}
		#endregion Construction

		#region ICommandQueue Members
		public event EventHandlerAdv QueueEmpty;

		public Thread CommandThread
		{
			get { return m_thread; }
		}

		public ILogicalCommand LastExecutedCommand
		{
			get { return m_icmdLast; }
		}

		public void Open()
		{
			lock (m_oSync)
			{
				if (m_thread != null)
					return;
				m_thread = new Thread(ThreadProc);
				m_thread.Name = m_sThreadName;
				m_thread.IsBackground = true;
				m_thread.Start();
			}
		}

		/// <summary>
		/// Ends the thread once the running command is done; commands still waiting are dropped.
		/// </summary>
		public void Close()
		{
			Thread thread;
			lock (m_oSync)
			{
				if (m_bClosed)
					return;
				m_bClosed = true;
				m_queueCmds.Clear();
				thread = m_thread;
				Monitor.PulseAll(m_oSync);
			}

			if (thread == null)
				ClearThreadResources();
			else if (thread != Thread.CurrentThread)
				thread.Join();
		}

		public void Enqueue(ILogicalCommand icmd)
		{
			lock (m_oSync)
			{
				if (m_bClosed)
					return;
				if (!m_bSyncMode)
				{
					m_queueCmds.Enqueue(icmd);
					Monitor.PulseAll(m_oSync);
					return;
				}
				m_icmdCurrent = icmd;
			}
			Run(icmd);
		}

		/// <summary>
		/// Aborts only the command that is running; the thread goes on with the next one.
		/// The abort is sent once, and only while a SafeCommand is inside its own try, so its
		/// catch always takes it and its Stop always comes.
		/// </summary>
		public void CancelCurrentCommand()
		{
			lock (m_oSync)
			{
				if (m_bCancelable && m_thread != null && !m_bSyncMode)
				{
					m_bCancelable = false;
					m_thread.Abort(typeof(CommandQueue));
				}
			}
		}

		public bool CanChangeThreadMode()
		{
			lock (m_oSync)
			{
				return m_icmdCurrent == null && m_queueCmds.Count == 0;
			}
		}

		public bool TrySetSycnThreadMode()
		{
			return SetThreadMode(true);
		}

		public bool SetAsycnThreadMode()
		{
			return SetThreadMode(false);
		}

		public bool IsSyncThreadMode()
		{
			return m_bSyncMode;
		}
		#endregion ICommandQueue Members

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable Members

		#region Protected Methods
		protected virtual void Dispose(bool bDisposing)
		{
			if (m_oDisposingFlag == TypeHelper.EmptyObject)
				return;
			m_oDisposingFlag = TypeHelper.EmptyObject;
			if (bDisposing)
				Close();
		}

		/// <summary>
		/// Called on the command thread as it exits (or by Close when no thread was started).
		/// </summary>
		protected virtual void ClearThreadResources()
		{
		}

		/// <summary>
		/// Set to TypeHelper.EmptyObject once disposing has started.
		/// </summary>
		protected object m_oDisposingFlag;
		#endregion Protected Methods

		#region Internal Methods
		/// <summary>
		/// Called by SafeCommand.Execute on entering its try (true) and its finally (false).
		/// </summary>
		internal void SetCancelable(bool bCancelable)
		{
			lock (m_oSync)
			{
				m_bCancelable = bCancelable;
			}
		}
		#endregion Internal Methods

		#region Private Methods
		private bool SetThreadMode(bool bSync)
		{
			lock (m_oSync)
			{
				if (m_bSyncMode != bSync && (m_icmdCurrent != null || m_queueCmds.Count != 0))
					return false;
				m_bSyncMode = bSync;
				return true;
			}
		}

		private void ThreadProc()
		{
			try
			{
				for (;;)
				{
					ILogicalCommand icmd;
					lock (m_oSync)
					{
						while (m_queueCmds.Count == 0 && !m_bClosed)
							Monitor.Wait(m_oSync);
						if (m_bClosed)
							break;
						icmd = m_icmdCurrent = m_queueCmds.Dequeue();
					}
					Run(icmd);
				}
			}
			finally
			{
				ClearThreadResources();
			}
		}

		private void Run(ILogicalCommand icmd)
		{
			bool bEmpty;
			try
			{
				icmd.Execute(this);
			}
			finally
			{
				lock (m_oSync)
				{
					m_icmdCurrent = null;
					m_icmdLast = icmd;
					bEmpty = m_queueCmds.Count == 0;
				}
			}

			if (bEmpty && QueueEmpty != null)
			{
				try
				{
					QueueEmpty(this, new EventArgsAdv());
				}
				catch (Exception)
				{ }
			}
		}
		#endregion Private Methods

		#region Private Members
		private readonly object m_oSync = new object();
		private readonly Queue<ILogicalCommand> m_queueCmds = new Queue<ILogicalCommand>();
		private readonly string m_sThreadName;
		private Thread m_thread;
		private ILogicalCommand m_icmdCurrent;
		private ILogicalCommand m_icmdLast;
		private bool m_bSyncMode;
		private bool m_bClosed;
		private bool m_bCancelable;
		#endregion Private Members
	}
}
