/*
 * Assembles a script from an ordered list of blocks, each built as a CNSScriptBlock by an AddBlock
 * overload and appended. Text joins the Messages of all blocks, adds a CRLF when any messages
 * exist, then appends the Text of all blocks. Text also clears the static CurrentSchema and
 * CurrentPath first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quest.Compare.Schema.Common.PlInterfaces;
namespace Quest.Compare.Schema.Common.Pl
{
  public class CNSScript : ICNSScript
  {
    private readonly List<ICNSActionsBlock> m_listBlocks = new List<ICNSActionsBlock>();
    private bool m_bNoTransaction;
    /// <summary>
    /// Static and volatile, so one value is shared by every instance and thread; Text resets both
    /// to null.
    /// </summary>
    private static volatile string _currentSchema;
    private static volatile string _currentPath;

    public IList<ICNSActionsBlock> Blocks => this.m_listBlocks;

    public static string CurrentSchema
    {
      get => CNSScript._currentSchema;
      set => CNSScript._currentSchema = value;
    }

    public static string CurrentPath
    {
      get => CNSScript._currentPath;
      set => CNSScript._currentPath = value;
    }

    public string Text
    {
      get
      {
        // Only Text takes this lock; AddBlock and Blocks do not.
        lock (this)
        {
          CNSScript.CurrentPath = null;
          CNSScript.CurrentSchema = null;
          // Blocks exposes the list itself, so any block added there that is not a CNSScriptBlock
          // makes this lazy Cast throw when enumerated. The sequence is walked twice, reading all
          // Messages first and then all Text.
          IEnumerable<CNSScriptBlock> cnsScriptBlocks = this.m_listBlocks.Cast<CNSScriptBlock>();
          string messages = string.Concat(cnsScriptBlocks.Select(b => b.Messages).ToArray());
          string text = string.Concat(cnsScriptBlocks.Select(b => b.Text).ToArray());
          // For messages "a" and "" and texts "x" and "y", the result is "a\r\nxy"; with no
          // messages it is just "xy".
          return (messages.Length > 0 ? messages + "\r\n" : string.Empty) + text;
        }
      }
    }

    public bool NoTransaction
    {
      get => this.m_bNoTransaction;
      set => this.m_bNoTransaction = value;
    }

    public void AddBlock(string sBlockName, string sBlockText) => this.m_listBlocks.Add(new CNSScriptBlock(sBlockName, sBlockText));

    [System.Obsolete]
    public void AddBlock(string sBlockName, ArrayList alBlockText) => this.m_listBlocks.Add(new CNSScriptBlock(sBlockName, alBlockText));

    [System.Obsolete]
    public void AddBlock(string sBlockName, IList<string> ilistBlockText) => this.m_listBlocks.Add(new CNSScriptBlock(sBlockName, ilistBlockText));

    public void AddBlock(string sBlockName, IList<IScriptAction> listCommands) => this.m_listBlocks.Add(new CNSScriptBlock(sBlockName, listCommands));

    /// <summary>
    /// Wraps the single command in a one-element list and uses the list overload.
    /// </summary>
    public void AddBlock(string sBlockName, IScriptAction command) => this.AddBlock(sBlockName, new List<IScriptAction>()
    {
      command
    });
  }
}
