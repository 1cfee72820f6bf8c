using System;
using System.Threading;

using Quest.Compare.General.SysInterfaces;

namespace Quest.Compare.General.Sys
{
	/// <summary>
	/// A command that never lets an exception reach the queue's thread: Start is raised, the
	/// command runs, and Stop always follows with the result, or Failed and the exception.
	/// </summary>
	public class SafeCommand : ILogicalCommand
	{
		#region Construction
		public SafeCommand() : this(new object[0])
		{
		}

		public SafeCommand(params object[] aoCmdData)
		{
			m_aoCmdData = aoCmdData ?? new object[0];
		}
		#endregion Construction

		#region ILogicalCommand Members
		public event CommandStartEventHandler Start;
		public event CommandStopEventHandler Stop;

		/// <summary>
		/// The live data array: what is written into it is what the stop handlers read.
		/// </summary>
		public object[] GetCommandData()
		{
			return m_aoCmdData;
		}

		public void Execute(ICommandQueue icmdqueue)
		{
			ExecuteResult indResult = ExecuteResult.Failed;
			Exception excStop = null;
			bool bStopped = false;
			CommandQueue cmdqueue = icmdqueue as CommandQueue;
			try
			{
				try
				{
					if (cmdqueue != null)
						cmdqueue.SetCancelable(true);
					if (Start != null)
						Start(this, new CommandStartEventArgs());
					indResult = CommandExecution(icmdqueue);
				}
				catch (ThreadAbortException exc)
				{
					excStop = exc;
					// Only the queue's own cancel is taken back; any other abort goes on. Stop goes
					// out first, while the exception still carries the queue's type as its state.
					if (exc.ExceptionState as Type == typeof(CommandQueue))
					{
						RaiseStop(cmdqueue, ExecuteResult.Failed, exc);
						bStopped = true;
						Thread.ResetAbort();
					}
				}
				catch (Exception exc)
				{
					excStop = exc;
				}
			}
			finally
			{
				// Raised in finally, after the cancel is shut off, so Stop always comes.
				if (!bStopped)
					RaiseStop(cmdqueue, excStop == null ? indResult : ExecuteResult.Failed, excStop);
			}
		}
		#endregion ILogicalCommand Members

		#region Public Methods
		public void SetCommandData(int nIndex, object oValue)
		{
			m_aoCmdData[nIndex] = oValue;
		}

		public void SetCommandAgrs(LogicalCommandArgs logicalcmdargs)
		{
			m_logicalcmdargs = logicalcmdargs;
		}
		#endregion Public Methods

		#region Private Methods
		private void RaiseStop(CommandQueue cmdqueue, ExecuteResult indResult, Exception excStop)
		{
			if (cmdqueue != null)
				cmdqueue.SetCancelable(false);
			try
			{
				if (Stop != null)
					Stop(this, new CommandStopEventArgs(indResult, excStop, m_logicalcmdargs));
			}
			catch (Exception)
			{ }
		}
		#endregion Private Methods

		#region Protected Methods
		protected virtual ExecuteResult CommandExecution(ICommandQueue icmdqueue)
		{
			return ExecuteResult.Success;
		}
		#endregion Protected Methods

		#region Private Members
		private readonly object[] m_aoCmdData;
		private LogicalCommandArgs m_logicalcmdargs;
		#endregion Private Members
	}

	/// <summary>
	/// A command that reports its progress through Executing.
	/// </summary>
	public class ProgressiveCommand : SafeCommand, IProgressiveCommand, ICommandProgress
	{
		#region Construction
		public ProgressiveCommand()
		{
		}

		public ProgressiveCommand(params object[] aoCmdData) : base(aoCmdData)
		{
		}
		#endregion Construction

		public event CommandExecutingEventHandler Executing;

		/// <summary>
		/// Raises Executing again with this command as the sender.
		/// </summary>
		public void RaiseExecuting(object oSender, CommandExecutingEventArgs e)
		{
			if (Executing != null)
				Executing(this, e);
		}

		public ICommandProgress GetProgress()
		{
			return this;
		}
	}
}
