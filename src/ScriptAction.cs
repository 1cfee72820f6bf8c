/*
 * Defines the script actions that act on one compared pair. Each class passes the pair, the script
 * builder and an optional header to the ScriptActionPair base. It overrides PerformScripting to
 * call one scripting method of the inherited Pair, always writing into the inherited ScrBuilder.
 * It also reports a matching ScriptActionType. The classes differ only in which ICNSPair method
 * they call and which action type they return, so adding a new action means adding one more such
 * subclass.
 */
using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;



namespace Quest.Compare.Schema.Common.Pl
{
	#region class ScriptActionCreate -----------------------------------------
	/// <summary>
	/// Create action: PerformScripting calls Pair.ScriptCreate, and ActionType is Create.
	/// </summary>
	public class ScriptActionCreate : ScriptActionPair
	{
		#region constructors
		public ScriptActionCreate(ICNSPair iPair, IScriptBuilder iSB ) : base(iPair, iSB) {}
		/// <summary>
		/// The header overload passes sHeader to the base. The plain overload leaves the header to
		/// the base's own default.
		/// </summary>
		public ScriptActionCreate(ICNSPair iPair, IScriptBuilder iSB, string sHeader ) : base(iPair, iSB, sHeader) {}
		#endregion constructors

		#region Protected Methods
		protected override  void PerformScripting() 
		{
			Pair.ScriptCreate(ScrBuilder);
		}
		#endregion //Protected Methods

		#region Public Properties
		public override ScriptActionType ActionType { get{ return ScriptActionType.Create;}}
		#endregion //Public Properties
	}
	#endregion

	#region class ScriptActionDrop -----------------------------------------
	/// <summary>
	/// Drop action: delegates to Pair.ScriptDrop and reports Drop.
	/// </summary>
	public class ScriptActionDrop : ScriptActionPair
	{
		#region constructors
		public ScriptActionDrop(ICNSPair iPair, IScriptBuilder iSB ) : base(iPair, iSB) {}
		public ScriptActionDrop(ICNSPair iPair, IScriptBuilder iSB, string sHeader ) : base(iPair, iSB, sHeader) {}
		#endregion constructors

		#region Protected Methods
		protected override void PerformScripting() 
		{
			Pair.ScriptDrop(ScrBuilder);
		}
		#endregion //Protected Methods

		#region Public Properties
		public override ScriptActionType ActionType { get{ return ScriptActionType.Drop;}}
		#endregion //Public Properties
	}
	#endregion

	#region class ScriptActionAlter -----------------------------------------
	/// <summary>
	/// Alter action: delegates to Pair.ScriptAlter and reports Alter.
	/// </summary>
	public class ScriptActionAlter : ScriptActionPair
	{
		#region constructors
		public ScriptActionAlter(ICNSPair iPair, IScriptBuilder iSB ) : base(iPair, iSB) {}
		public ScriptActionAlter(ICNSPair iPair, IScriptBuilder iSB, string sHeader ) : base (iPair, iSB, sHeader) {}
		#endregion constructors

		#region Protected Methods
		protected override void PerformScripting() 
		{
                Pair.ScriptAlter(ScrBuilder);
		}
		#endregion //Protected Methods

		#region Public Properties
		public override ScriptActionType ActionType { get{ return ScriptActionType.Alter;}}
		#endregion //Public Properties
	}
	#endregion


	#region class ScriptActionSync -----------------------------------------
	/// <summary>
	/// Sync action: calls the general Pair.Script method rather than a named variant, and reports
	/// Sync.
	/// </summary>
	public class ScriptActionSync : ScriptActionPair
	{
		#region constructors
		public ScriptActionSync(ICNSPair iPair, IScriptBuilder iSB ) : base(iPair, iSB) {}
		public ScriptActionSync(ICNSPair iPair, IScriptBuilder iSB, string sHeader ) : base(iPair, iSB, sHeader) {}
		#endregion constructors

		#region Protected Methods
		protected override void PerformScripting() 
		{
			Pair.Script(ScrBuilder);
		}
		#endregion //Protected Methods

		#region Public Properties
		public override ScriptActionType ActionType { get{ return ScriptActionType.Sync;}}
		#endregion //Public Properties
	}
	#endregion
  
  #region class ScriptActionRefresh -----------------------------------------
  /// <summary>
  /// Refresh action: delegates to Pair.ScriptRefresh and reports Refresh.
  /// </summary>
  public class ScriptActionRefresh : ScriptActionPair
  {
    #region constructors
    public ScriptActionRefresh(ICNSPair iPair, IScriptBuilder iSB ) : base(iPair, iSB) {}
    public ScriptActionRefresh(ICNSPair iPair, IScriptBuilder iSB, string sHeader ) : base(iPair, iSB, sHeader) {}
    #endregion constructors

    #region Protected Methods
    protected override void PerformScripting()
    {
      Pair.ScriptRefresh(ScrBuilder); 
    }
    #endregion //Protected Methods

    #region Public Properties
    public override ScriptActionType ActionType { get{ return ScriptActionType.Refresh;}}
    #endregion //Public Properties
  }
  #endregion

    #region class ScriptActionRestoreSource -----------------------------------------

    /// <summary>
    /// RestoreSource action: delegates to Pair.ScriptRestoreSource and reports RestoreSource.
    /// </summary>
    public class ScriptActionRestoreSource : ScriptActionPair
    {
        #region constructors
        public ScriptActionRestoreSource(ICNSPair iPair, IScriptBuilder iSB) : base(iPair, iSB) { }
        public ScriptActionRestoreSource(ICNSPair iPair, IScriptBuilder iSB, string sHeader) : base(iPair, iSB, sHeader) { }
        #endregion constructors

        #region Protected Methods
        protected override void PerformScripting()
        {
            Pair.ScriptRestoreSource(ScrBuilder);
        }
        #endregion //Protected Methods

        #region Public Properties
        public override ScriptActionType ActionType { get { return ScriptActionType.RestoreSource;} }
        #endregion //Public Properties
    }
    #endregion

    #region class ScriptActionRecreateSource -----------------------------------------
    /// <summary>
    /// RecreateSource action: delegates to Pair.ScriptRecreateSource and reports RecreateSource.
    /// </summary>
    public class ScriptActionRecreateSource : ScriptActionPair
    {
        #region constructors
        public ScriptActionRecreateSource(ICNSPair iPair, IScriptBuilder iSB) : base(iPair, iSB) { }
        public ScriptActionRecreateSource(ICNSPair iPair, IScriptBuilder iSB, string sHeader) : base(iPair, iSB, sHeader) { }
        #endregion constructors

        #region Protected Methods
        protected override void PerformScripting()
        {
            Pair.ScriptRecreateSource(ScrBuilder);
        }
        #endregion //Protected Methods

        #region Public Properties
        public override ScriptActionType ActionType { get { return ScriptActionType.RecreateSource; } }
        #endregion //Public Properties
    }
    #endregion
}
