/*
 * Exception types for data generation failures that carry the table being processed and the
 * underlying error. The base class passes an empty message to ApplicationException and makes
 * Message abstract, so each derived class builds its text on demand from resource strings. That
 * text is a header, then the table if TableId is set, then parts for the command or the inner
 * exception. TableId can be given to the constructor or set later.
 */
using System;
using System.Text;

using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;

namespace Quest.Compare.Schema.Common.Pl.DataGenerator
{
  /// <summary>
  /// Generic exception with information about table 
  /// </summary>
  [Serializable]
  public abstract class DGTableExeption : ApplicationException
  {
    #region Fields
    private NodeId m_iTableId;

    public NodeId TableId
    {
      get
      {
        return m_iTableId;
      }
      set
      {
        m_iTableId = value;
      }
    }
    #endregion  Fields

    public DGTableExeption(Exception exc)
          : base(String.Empty, exc)
    {
    }

    public DGTableExeption(Exception exc, NodeId iTableId)
          : this(exc)
    {
      m_iTableId = iTableId;
    }

    /// <summary>
    /// The abstract override makes every derived exception compose its own text in place of the
    /// empty string passed to the base.
    /// </summary>
    public abstract override string Message
    {
      get;
    }
  }

  /// <summary>
  /// Execution exceptions
  /// </summary>
  [Serializable]
  public class DGExecutionExeption : DGTableExeption
  {
    #region Fields
    private readonly string   m_sCommand;
    #endregion Fields

    /// <summary>
    /// Commands longer than 10000 characters are dropped, so a 12000-character batch gives a
    /// message with only the header, table and inner error. This constructor takes no table, so
    /// TableId must be set through the property.
    /// </summary>
    public DGExecutionExeption(ref string sCommand, Exception exc)
          : base(exc)
    {
      if (sCommand.Length > 10000)
      {
        m_sCommand = null;
      }
      else
      {
        m_sCommand = sCommand;
      }
    }

    public override string Message
    {
      get
      {
        var sb = new System.Text.StringBuilder();
        sb.Append(Resources.Exc_ErrorExecutingCmd_Header);

        if (TableId != null)
        {
          // Owner and name each go through QuoteDouble and are joined by a dot into the single
          // argument of the table format string.
          sb.AppendFormat(Resources.Exc_ErrorExecutingCmd_Table, TableId.Owner.QuoteDouble() + "." + TableId.Name.QuoteDouble());
        }

        if (m_sCommand != null)
        {
           sb.AppendFormat(Resources.Exc_ErrorExecutingCmd_Command, m_sCommand);
        }

        // The inner message is added last, after the table and command, in the text's
        // named {{EMessage}} place.
        if (this.InnerException != null)
        {
          sb.Append(Resources.Exc_ErrorExecutingCmd_Message.Replace("{{EMessage}}", this.InnerException.Message));
        }

        return sb.ToString();
      }
    }
  }

  /// <summary>
  /// Generation exceptions
  /// </summary>
  [Serializable]
  public class DGGenerationExeption : DGTableExeption
  {
    public DGGenerationExeption(Exception exc)
          : base(exc)
    {
    }

    public DGGenerationExeption(Exception exc, NodeId iTableId)
          : base(exc, iTableId)
    {
    }

    public override string Message
    {
      get 
      {
        var sb = new System.Text.StringBuilder();
        sb.Append(Resources.Exc_ErrorGenerating_Header);

        if (TableId != null)
        {
          // The text has one place for the table: owner and name, each quoted, as "S"."T".
          sb.AppendFormat(Resources.Exc_ErrorGenerating_Table, TableId.Owner.QuoteDouble() + "." + TableId.Name.QuoteDouble());
        }

        if (this.InnerException != null)
        {
          sb.Append(Resources.Exc_ErrorGenerating_Message.Replace("{{EMessage}}", this.InnerException.Message));
        }

        return sb.ToString();
      }
    }
  }
}
