/*
 * Gives the progress command type an empty constructor and one that passes any command data to
 * ProgressiveCommand unchanged.
 */
using System;

using Quest.Compare.General.Sys;

namespace Quest.Compare.Schema.Common.Pl
{
	#region CNSCommandProgress
	public class CNSCommandProgress : ProgressiveCommand
	{
		#region Construction
		public CNSCommandProgress()
		{
		}

		public CNSCommandProgress(params Object[] aoCmdData) :
			base(aoCmdData)
		{
		}
		#endregion Construction
	}
	#endregion CNSCommandProgress
}
