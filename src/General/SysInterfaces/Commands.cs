using System;
using System.Threading;

namespace Quest.Compare.General.SysInterfaces
{
	/// <summary>
	/// Outcome of a command; ExecuteOK and ExecuteFailed are the older names of the same values.
	/// </summary>
	public enum ExecuteResult
	{
		Success,
		Failed,
		ExecuteOK = Success,
		ExecuteFailed = Failed
	}

	/// <summary>
	/// The caller's context object for a request, handed back in the command's stop arguments.
	/// </summary>
	public class LogicalCommandArgs
	{
	}

	/// <summary>
	/// Event arguments that can be copied for delivery on another thread.
	/// </summary>
	public class EventArgsAdv : EventArgs
	{
		public object GetMemberwiseClone()
		{
			return MemberwiseClone();
		}
	}

	public class CommandStartEventArgs : EventArgsAdv
	{
	}

	/// <summary>
	/// Progress of a running command, as its reporter gives it.
	/// </summary>
	public class CommandExecutingEventArgs : EventArgsAdv
	{
		public CommandExecutingEventArgs(int nPercent, string sMessage)
		{
			m_nPercent = nPercent;
			m_sMessage = sMessage;
		}

		public int Percent { get { return m_nPercent; } }
		public string Message { get { return m_sMessage; } }

		private readonly int m_nPercent;
		private readonly string m_sMessage;
	}

	public class CommandStopEventArgs : EventArgsAdv
	{
		public CommandStopEventArgs(ExecuteResult indResult, Exception exc, LogicalCommandArgs logicalcmdargs)
		{
			m_indResult = indResult;
			m_exc = exc;
			m_logicalcmdargs = logicalcmdargs;
		}

		public ExecuteResult Result { get { return m_indResult; } }
		/// <summary>
		/// The exception that ended the command, or null.
		/// </summary>
		public Exception Exception { get { return m_exc; } }
		public LogicalCommandArgs CommandArgs { get { return m_logicalcmdargs; } }

		private readonly ExecuteResult m_indResult;
		private readonly Exception m_exc;
		private readonly LogicalCommandArgs m_logicalcmdargs;
	}

	public delegate void EventHandlerAdv(object sender, EventArgsAdv e);
	public delegate void CommandStartEventHandler(object sender, CommandStartEventArgs e);
	public delegate void CommandExecutingEventHandler(object sender, CommandExecutingEventArgs e);
	public delegate void CommandStopEventHandler(object sender, CommandStopEventArgs e);
	public delegate void CmdStartEventHandler(Type typeCmd, CommandStartEventArgs e, params object[] oParams);
	public delegate void CmdExecutingEventHandler(Type typeCmd, CommandExecutingEventArgs e, params object[] oParams);
	public delegate void CmdStopEventHandler(Type typeCmd, CommandStopEventArgs e, params object[] oParams);

	public interface ILogicalCommand
	{
		event CommandStartEventHandler Start;
		event CommandStopEventHandler Stop;
		object[] GetCommandData();
		/// <summary>
		/// Runs the command on the queue's thread; raises Start and Stop.
		/// </summary>
		void Execute(ICommandQueue icmdqueue);
	}

	/// <summary>
	/// The progress of one command, handed to the work it runs.
	/// </summary>
	public interface ICommandProgress
	{
	}

	public interface IProgressiveCommand
	{
		event CommandExecutingEventHandler Executing;
	}

	public interface ICommandQueue
	{
		event EventHandlerAdv QueueEmpty;
		Thread CommandThread { get; }
		ILogicalCommand LastExecutedCommand { get; }
		void Open();
		void Close();
		void Enqueue(ILogicalCommand icmd);
		void CancelCurrentCommand();
		bool CanChangeThreadMode();
		bool TrySetSycnThreadMode();
		bool SetAsycnThreadMode();
		bool IsSyncThreadMode();
	}
}
