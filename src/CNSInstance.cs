#region Using Directives

using System;
using System.Windows.Forms;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.General.SysInterfaces;

#endregion

namespace Quest.Compare.Schema.Common.Pl
{
  public class CNSInstance : IDisposable
  {
    #region Private Member Variables

    private Control m_cntlMainPanel;
    private ICNSCmdManagersFactory m_icnscmdmngrsfactory;
    private ICNSCtlParameters m_icnsctlparams;
    /// <summary>
    /// Only read when the factory is first created; changing it after that does not affect the
    /// existing factory.
    /// </summary>
    private Type m_typeRootMngerDefault;
    #endregion

    #region Constructor Methods

    public CNSInstance(Control cntl)
      : this(cntl, null)
    {
    }
    public CNSInstance(Control cntl, Type typeRootMngerDefault)
    {
      m_cntlMainPanel = cntl;
      m_typeRootMngerDefault = typeRootMngerDefault;
    }

    #endregion

    #region Private, Protected and Internal Methods

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (m_icnscmdmngrsfactory != null)
        {
          m_icnscmdmngrsfactory.Clear();
        }
      }
      // Cleared even when not disposing, so a later GetCmdManagersFactory call builds a new
      // factory.
      m_icnscmdmngrsfactory = null;
    }
    /// <summary>
    /// Determines the type of root manger to instantiate.
    /// </summary>
    public virtual System.Type DefaultRootManagerType
    {
      get
      {
        return m_typeRootMngerDefault;
      }
      set
      {
        m_typeRootMngerDefault = value;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>Link parameters to be used by this instance.</summary>
    public ICNSCtlParameters LinkParameters
    {
      get
      {
        return m_icnsctlparams;
      }
      set
      {
        m_icnsctlparams = value;
      }
    }
    /// <summary>The Control that owns this instance.</summary>
    public Control OwnerControl
    {
      get
      {
        return m_cntlMainPanel;
      }
    }
    /// <summary>Get the local CNSInstance for a given Control.
    /// </summary>
    /// <param name="cntl">The Control for which to retrieve a CNS.</param>
    public static CNSInstance GetInstance(Control cntl)
    {
      // A control that implements ICNSInstantiated supplies its own instance; any other control
      // defers to its parent.
      ICNSInstantiated icnsinstLocalControl = cntl as ICNSInstantiated;

      // Root level (self reference)
      if (icnsinstLocalControl != null)
      {
        return (CNSInstance)icnsinstLocalControl.GetInstance();
      }
      else
      {
        // First level of non CNS on way to root
        if (cntl.Parent != null)
        {
          // Walks up the parent chain, so a nested control finds the instance of its nearest
          // owning control.
          return CNSInstance.GetInstance(cntl.Parent);
        }
        else
        {
          // Reached at the top of the tree when no owner supplies an instance; callers must handle
          // null.
          return null;
        }
      }
    }
    /// <summary>Get the cmd manager.
    /// </summary>
    public ICNSCmdManagersFactory GetCmdManagersFactory()
    {
      // Created on first use with the current DefaultRootManagerType, then reused until Dispose or
      // SetCmdManagersFactory replaces it.
      if (m_icnscmdmngrsfactory == null)
      {
        m_icnscmdmngrsfactory = new CNSCmdManagersFactory(this.DefaultRootManagerType);
      }
      return m_icnscmdmngrsfactory;
    }
    /// <summary>Set the cmd manager.
    /// </summary>
    public void SetCmdManagersFactory(ICNSCmdManagersFactory icnscmdmngrsfactory)
    {
      // Passing null makes the next GetCmdManagersFactory call create a fresh factory.
      m_icnscmdmngrsfactory = icnscmdmngrsfactory;
    }
    #endregion

    #region Dispose code
    public void Dispose()
    {
      // Finalization is suppressed before cleanup, so the object is never finalized even if Clear
      // throws.
      GC.SuppressFinalize(this);

      this.Dispose(true);
    }
    #endregion

  }
}
