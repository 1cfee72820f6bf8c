/*
 * Holds a serializable, clonable bag of script-generation options keyed by PlOptionIdx, whose
 * values are of mixed types: bools, strings, an Encoding, a quoting enum and nulls. The
 * constructor seeds defaults through SetOption, so SetOption's side rules also apply to the
 * defaults. Readers use GetOption for raw values or GetBoolean for tolerant conversion.
 * GetOptionsIndexes builds a sorted snapshot of a common set plus database-specific options.
 * LogOptions writes that snapshot to a logger, and skips it when an earlier settings object holds
 * equal values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;
namespace Quest.Compare.Schema.Common.Pl
{
  [Serializable]
  public class CNSPLSettings : ICNSPLSettings, ICloneable
  {
    /// <summary>
    /// Values are typed object, and a key stored with null still counts as present, so
    /// ContainsOption is true while GetOption returns null; 50 is only an initial capacity.
    /// </summary>
    private Dictionary<PlOptionIdx, object> m_dictOptions = new Dictionary<PlOptionIdx, object>(50);

    /// <summary>
    /// Every instance, including the one Clone creates, starts from the defaults written by Init.
    /// </summary>
    public CNSPLSettings() => this.Init();

    private void Init()
    {
      // SetOption is virtual, so an override in a derived class runs here, before that class's own
      // constructor body has run.
      this.SetOption(PlOptionIdx.ScriptSeparator, ";");
      this.SetOption(PlOptionIdx.CreateScript, true);
      this.SetOption(PlOptionIdx.SqlIndent, true);
      this.SetOption(PlOptionIdx.SqlPrintUse, true);
      this.SetOption(PlOptionIdx.SqlUsePrefixes, true);
      this.SetOption(PlOptionIdx.SqlUseGo, true);
      this.SetOption(PlOptionIdx.WithCreateDatabaseOption, true);
      this.SetOption(PlOptionIdx.MsSqlCpPK, false);
      this.SetOption(PlOptionIdx.SqlUseSchema, false);
      this.SetOption(PlOptionIdx.ApplyActionsByBundle, false);
      this.SetOption(PlOptionIdx.DisableForeignKeys, false);
      this.SetOption(PlOptionIdx.DisableCheckConstraints, false);
      // Storing false here also stores StrictMisingTriggers as true, through the rule in
      // SetOption.
      this.SetOption(PlOptionIdx.SkipMisingTriggers, false);
      this.SetOption(PlOptionIdx.HideProgress, false);
      this.SetOption(PlOptionIdx.CpQuotingType, QuotingTypeInd.Standart);
      this.SetOption(PlOptionIdx.KeepPK, true);
      this.SetOption(PlOptionIdx.PersistentMigratedRowsChk, true);
      this.SetOption(PlOptionIdx.MsSqlCpFile, false);
      this.SetOption(PlOptionIdx.RuleCreationMethod, false);
      this.SetOption(PlOptionIdx.SpCreationMethod, false);
      this.SetOption(PlOptionIdx.SynonymCreationMethod, false);
      this.SetOption(PlOptionIdx.IndexOptionsDefaultMethod, true);
      this.SetOption(PlOptionIdx.IndOnUKCreationMethod, false);
      // This value is an Encoding rather than a bool, so GetBoolean on it falls into its catch and
      // returns false; GetOptionsIndexes reads it with GetOption for that reason.
      this.SetOption(PlOptionIdx.ScriptInUnicode, System.Text.Encoding.Unicode);
      this.SetOption(PlOptionIdx.DefaultCreationMethod, false);
      this.SetOption(PlOptionIdx.IndOnPKCreationMethod, false);
      this.SetOption(PlOptionIdx.OptimizeRecreating, true);
      this.SetOption(PlOptionIdx.ReuseTransNames, true);
      // Null is stored deliberately, so the key exists with no value; TypeOfOption reports null
      // for it.
      this.SetOption(PlOptionIdx.ObjectWisePrint, null);
      this.SetOption(PlOptionIdx.AllObjectWisePrint, null);
      this.SetOption(PlOptionIdx.PrintObjectWiseScript, null);
      this.SetOption(PlOptionIdx.PatternSchemaOwner, string.Empty);
      this.SetOption(PlOptionIdx.PatternTableSchema, string.Empty);
      this.SetOption(PlOptionIdx.PatternTable, string.Empty);
      this.SetOption(PlOptionIdx.PatternColumnName, string.Empty);
      this.SetOption(PlOptionIdx.PatternCommand, string.Empty);
      this.SetOption(PlOptionIdx.AskBeforeExecute, false);
      this.SetOption(PlOptionIdx.ForceApplyScriptTemplates, false);
      this.SetOption(PlOptionIdx.DecalarationsStageForSchema, false);
      this.SetOption(PlOptionIdx.SkipGrantsForMySql, false);
      this.SetOption(PlOptionIdx.StartLoggingMessages, true);
      this.SetOption(PlOptionIdx.IndApplyIndxsInOptDifferentCases, false);
      this.SetOption(PlOptionIdx.IndApplyIndxsInOptASVol, true);
      this.SetOption(PlOptionIdx.NoColumnIdentityBreak, false);
      this.SetOption(PlOptionIdx.NoColumnIdentityBreakSimple, true);
      this.SetOption(PlOptionIdx.MsSqlCpFK, false);
      this.SetOption(PlOptionIdx.MsSqlCpChk, false);
    }

    /// <summary>
    /// Stores a value under the option, overwriting any earlier one, after applying per-option
    /// rules for two keys. Every other option is stored as given, with no type check.
    /// </summary>
    public virtual void SetOption(PlOptionIdx indOption, object oValue)
    {
      switch (indOption)
      {
        // The unboxing cast throws for a non-bool value before anything is stored. For true,
        // StrictMisingTriggers is stored as false first, then SkipMisingTriggers as true. Setting
        // StrictMisingTriggers directly does not update SkipMisingTriggers.
        case PlOptionIdx.SkipMisingTriggers:
          bool bSkipMissingTriggers = (bool) oValue;
          this.SetOption(PlOptionIdx.StrictMisingTriggers, !bSkipMissingTriggers);
          break;
        // A char is normalised to a string, so ';' is stored as ";". A string passes unchanged.
        // Any other type, null included, throws ArgumentException, and the old value stays.
        case PlOptionIdx.ScriptSeparator:
          if (oValue is char)
          {
            oValue = oValue.ToString();
            break;
          }
          if (!(oValue is string))
            throw new ArgumentException("Wrong option type for " + indOption.ToString(), nameof (oValue));
          break;
      }
      this.m_dictOptions[indOption] = oValue;
    }

    /// <summary>
    /// A missing key and a stored null both yield null; use ContainsOption to tell them apart.
    /// </summary>
    public virtual object GetOption(PlOptionIdx indOption) => !this.m_dictOptions.ContainsKey(indOption) ? null : this.m_dictOptions[indOption];

    /// <summary>
    /// Returns false for a missing key, and also for any value Convert.ToBoolean rejects, such as
    /// an Encoding or a string other than "true"/"false" (in any case). A stored null also gives
    /// false, and a non-zero number gives true. DebuggerStepThrough makes the debugger step over
    /// this method.
    /// </summary>
    [DebuggerStepThrough]
    public virtual bool GetBoolean(PlOptionIdx indOption)
    {
      if (!this.m_dictOptions.ContainsKey(indOption))
        return false;
      try
      {
        return System.Convert.ToBoolean(this.m_dictOptions[indOption]);
      }
      catch
      {
        return false;
      }
    }

    public virtual bool ContainsOption(PlOptionIdx indOption) => this.m_dictOptions.ContainsKey(indOption);

    /// <summary>
    /// Reports the runtime type of the stored value. ScriptSeparator therefore yields string even
    /// when a char was passed to SetOption.
    /// </summary>
    public virtual Type TypeOfOption(PlOptionIdx indOption)
    {
      return !this.m_dictOptions.ContainsKey(indOption) || this.m_dictOptions[indOption] == null ? null : this.m_dictOptions[indOption].GetType();
    }

    /// <summary>
    /// Only the SchemaSynchronization and NetAction modes use any option. Within them, every option
    /// is used except the seven creation-method options listed below, including options that were
    /// never stored.
    /// </summary>
    public virtual bool IsOptionUsedIn(PlOptionIdx indOption, ManageModeInd indManageMode)
    {
      if (indManageMode != ManageModeInd.SchemaSynchronization && indManageMode != ManageModeInd.NetAction)
        return false;
      switch (indOption)
      {
        case PlOptionIdx.SpCreationMethod:
        case PlOptionIdx.SynonymCreationMethod:
        case PlOptionIdx.DefaultCreationMethod:
        case PlOptionIdx.RuleCreationMethod:
        case PlOptionIdx.TriggerCreationMethod:
        case PlOptionIdx.TextImageCreationMethod:
        case PlOptionIdx.IndexOptionsDefaultMethod:
          return false;
        default:
          return true;
      }
    }

    /// <summary>
    /// Builds a SortedList ordered by the enum's underlying value, not by insertion order. It holds
    /// 14 common entries. Oracle adds 11 more, and both SQL Server kinds add 32; any other DBInd
    /// gets only the common set. Options absent from the dictionary appear as false, because
    /// GetBoolean is used. Add would throw on a repeated key, and each key appears once per branch.
    /// </summary>
    public virtual SortedList<PlOptionIdx, object> GetOptionsIndexes(DBInd dbIndex)
    {
      SortedList<PlOptionIdx, object> optionsIndexes = new SortedList<PlOptionIdx, object>();
      optionsIndexes.Add(PlOptionIdx.IndOverWrite, this.GetBoolean(PlOptionIdx.IndOverWrite));
      optionsIndexes.Add(PlOptionIdx.IndIgnoreDupKey, this.GetBoolean(PlOptionIdx.IndIgnoreDupKey));
      optionsIndexes.Add(PlOptionIdx.IndUnique, this.GetBoolean(PlOptionIdx.IndUnique));
      optionsIndexes.Add(PlOptionIdx.SkipMisingTriggers, this.GetBoolean(PlOptionIdx.SkipMisingTriggers));
      optionsIndexes.Add(PlOptionIdx.IndPK, this.GetBoolean(PlOptionIdx.IndPK));
      optionsIndexes.Add(PlOptionIdx.IndCheckConstraints, this.GetBoolean(PlOptionIdx.IndCheckConstraints));
      optionsIndexes.Add(PlOptionIdx.IndDefault, this.GetBoolean(PlOptionIdx.IndDefault));
      optionsIndexes.Add(PlOptionIdx.CreateScript, this.GetBoolean(PlOptionIdx.CreateScript));
      optionsIndexes.Add(PlOptionIdx.IndProcedures, this.GetBoolean(PlOptionIdx.IndProcedures));
      optionsIndexes.Add(PlOptionIdx.SqlPrintUse, this.GetBoolean(PlOptionIdx.SqlPrintUse));
      optionsIndexes.Add(PlOptionIdx.IndApplyIndxsInOptDifferentCases, this.GetBoolean(PlOptionIdx.IndApplyIndxsInOptDifferentCases));
      optionsIndexes.Add(PlOptionIdx.IndApplyIndxsInOptASVol, this.GetBoolean(PlOptionIdx.IndApplyIndxsInOptASVol));
      optionsIndexes.Add(PlOptionIdx.SqlIndent, this.GetBoolean(PlOptionIdx.SqlIndent));
      // Read raw, because GetBoolean would turn the stored Encoding into false.
      optionsIndexes.Add(PlOptionIdx.ScriptInUnicode, this.GetOption(PlOptionIdx.ScriptInUnicode));
      switch (dbIndex)
      {
        case DBInd.Oracle:
          optionsIndexes.Add(PlOptionIdx.OraDisRI, this.GetBoolean(PlOptionIdx.OraDisRI));
          optionsIndexes.Add(PlOptionIdx.OraDisChk, this.GetBoolean(PlOptionIdx.OraDisChk));
          optionsIndexes.Add(PlOptionIdx.OraDisRule, this.GetBoolean(PlOptionIdx.OraDisRule));
          optionsIndexes.Add(PlOptionIdx.OraDisTrg, this.GetBoolean(PlOptionIdx.OraDisTrg));
          optionsIndexes.Add(PlOptionIdx.OraSkipMissIndes, this.GetBoolean(PlOptionIdx.OraSkipMissIndes));
          optionsIndexes.Add(PlOptionIdx.OraSkipMissPK, this.GetBoolean(PlOptionIdx.OraSkipMissPK));
          optionsIndexes.Add(PlOptionIdx.OraSkipMissFK, this.GetBoolean(PlOptionIdx.OraSkipMissFK));
          optionsIndexes.Add(PlOptionIdx.OraSkipMissUnqiue, this.GetBoolean(PlOptionIdx.OraSkipMissUnqiue));
          optionsIndexes.Add(PlOptionIdx.OraSkipMissDefaults, this.GetBoolean(PlOptionIdx.OraSkipMissDefaults));
          optionsIndexes.Add(PlOptionIdx.OraSkipMissChk, this.GetBoolean(PlOptionIdx.OraSkipMissChk));
          optionsIndexes.Add(PlOptionIdx.OraDelExtraProcObj, this.GetBoolean(PlOptionIdx.OraDelExtraProcObj));
          break;
        case DBInd.SQLServer:
        case DBInd.SQLServer2005:
          optionsIndexes.Add(PlOptionIdx.MsSqlDisRI, this.GetBoolean(PlOptionIdx.MsSqlDisRI));
          optionsIndexes.Add(PlOptionIdx.MsSqlDisChk, this.GetBoolean(PlOptionIdx.MsSqlDisChk));
          optionsIndexes.Add(PlOptionIdx.MsSqlDisRule, this.GetBoolean(PlOptionIdx.MsSqlDisRule));
          optionsIndexes.Add(PlOptionIdx.MsSqlDisTrg, this.GetBoolean(PlOptionIdx.MsSqlDisTrg));
          optionsIndexes.Add(PlOptionIdx.MsSqlAnsiNull, this.GetBoolean(PlOptionIdx.MsSqlAnsiNull));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpColStat, this.GetBoolean(PlOptionIdx.MsSqlCpColStat));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpDrIdx, this.GetBoolean(PlOptionIdx.MsSqlCpDrIdx));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpFG, this.GetBoolean(PlOptionIdx.MsSqlCpFG));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpFile, this.GetBoolean(PlOptionIdx.MsSqlCpFile));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpPK, this.GetBoolean(PlOptionIdx.MsSqlCpPK));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpFK, this.GetBoolean(PlOptionIdx.MsSqlCpFK));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpChk, this.GetBoolean(PlOptionIdx.MsSqlCpChk));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpDef, this.GetBoolean(PlOptionIdx.MsSqlCpDef));
          optionsIndexes.Add(PlOptionIdx.SqlUseSchema, this.GetBoolean(PlOptionIdx.SqlUseSchema));
          optionsIndexes.Add(PlOptionIdx.MsSqlCpUseDB, this.GetBoolean(PlOptionIdx.MsSqlCpUseDB));
          optionsIndexes.Add(PlOptionIdx.DisableForeignKeys, this.GetBoolean(PlOptionIdx.DisableForeignKeys));
          optionsIndexes.Add(PlOptionIdx.ApplyActionsByBundle, this.GetBoolean(PlOptionIdx.ApplyActionsByBundle));
          optionsIndexes.Add(PlOptionIdx.DisableCheckConstraints, this.GetBoolean(PlOptionIdx.DisableCheckConstraints));
          // Read raw to keep the separator string instead of a boolean conversion.
          optionsIndexes.Add(PlOptionIdx.ScriptSeparator, this.GetOption(PlOptionIdx.ScriptSeparator));
          optionsIndexes.Add(PlOptionIdx.ApplyPKasIndex, this.GetBoolean(PlOptionIdx.ApplyPKasIndex));
          optionsIndexes.Add(PlOptionIdx.KeepPK, this.GetBoolean(PlOptionIdx.KeepPK));
          optionsIndexes.Add(PlOptionIdx.SkipGrantsForMySql, this.GetBoolean(PlOptionIdx.SkipGrantsForMySql));
          optionsIndexes.Add(PlOptionIdx.PersistentMigratedRowsChk, this.GetBoolean(PlOptionIdx.PersistentMigratedRowsChk));
          optionsIndexes.Add(PlOptionIdx.SpCreationMethod, this.GetBoolean(PlOptionIdx.SpCreationMethod));
          optionsIndexes.Add(PlOptionIdx.SynonymCreationMethod, this.GetBoolean(PlOptionIdx.SynonymCreationMethod));
          optionsIndexes.Add(PlOptionIdx.IndexOptionsDefaultMethod, this.GetBoolean(PlOptionIdx.IndexOptionsDefaultMethod));
          optionsIndexes.Add(PlOptionIdx.DefaultCreationMethod, this.GetBoolean(PlOptionIdx.DefaultCreationMethod));
          optionsIndexes.Add(PlOptionIdx.RuleCreationMethod, this.GetBoolean(PlOptionIdx.RuleCreationMethod));
          optionsIndexes.Add(PlOptionIdx.IndOnPKCreationMethod, this.GetBoolean(PlOptionIdx.IndOnPKCreationMethod));
          optionsIndexes.Add(PlOptionIdx.IndOnUKCreationMethod, this.GetBoolean(PlOptionIdx.IndOnUKCreationMethod));
          optionsIndexes.Add(PlOptionIdx.ForceApplyScriptTemplates, this.GetBoolean(PlOptionIdx.ForceApplyScriptTemplates));
          optionsIndexes.Add(PlOptionIdx.OptimizeRecreating, this.GetBoolean(PlOptionIdx.OptimizeRecreating));
          break;
      }
      return optionsIndexes;
    }

    /// <summary>
    /// The new object first gets the defaults, then each key of this instance is copied straight
    /// into its dictionary. The copy bypasses SetOption, so there is no type check and no
    /// derived-option rule. Values are copied by reference, so a shared Encoding instance stays
    /// shared. The result is always a CNSPLSettings, even when called on a derived type.
    /// </summary>
    public virtual object Clone()
    {
      CNSPLSettings cnsplSettings = new CNSPLSettings();
      foreach (PlOptionIdx key in this.m_dictOptions.Keys)
        cnsplSettings.m_dictOptions[key] = this.m_dictOptions[key];
      return cnsplSettings;
    }

    public virtual void LogOptions(ILogger iLogger, DBInd dbIndex)
    {
      // Passing null skips the change check, so the options are logged whenever a logger is given.
      this.LogOptions(iLogger, dbIndex, null);
    }

    /// <summary>
    /// With a previous settings object, logging happens only if some option changed. Values are
    /// compared with Equals. An old value that is not a
    /// CNSPLSettings is treated as absent, so everything is logged.
    /// </summary>
    public virtual void LogOptions(ILogger iLogger, DBInd dbIndex, ICNSPLSettings iSettingsOld)
    {
      if (iLogger == null)
        return;
      CNSPLSettings cnsplSettingsOld = iSettingsOld as CNSPLSettings;
      if (cnsplSettingsOld != null)
      {
        bool bChanged = false;
        // Different counts mean a change. With equal counts, each key must exist in the old object
        // with an equal value. object.Equals compares boxed bools by value, so two separate boxes
        // of true match, while ";" against "|" for ScriptSeparator counts as a change. The check
        // covers all stored options, even those not logged for this dbIndex.
        if (cnsplSettingsOld.m_dictOptions.Count == this.m_dictOptions.Count)
        {
          foreach (PlOptionIdx key in this.m_dictOptions.Keys)
          {
            if (!cnsplSettingsOld.m_dictOptions.ContainsKey(key) || !object.Equals(cnsplSettingsOld.m_dictOptions[key], this.m_dictOptions[key]))
            {
              bChanged = true;
              break;
            }
          }
        }
        else
          bChanged = true;
        if (!bChanged)
          return;
      }
      // Any exception from building or writing the lines is swallowed, so a logging failure never
      // reaches the caller.
      try
      {
        LogInfoLevel informationContent = LogInfoLevel.LogInformationContent;
        SortedList<PlOptionIdx, object> optionsIndexes = this.GetOptionsIndexes(dbIndex);
        if (optionsIndexes.Count <= 0)
          return;
        iLogger.Write("______________ PL Settings ______________", informationContent);
        for (int index = 0; index < optionsIndexes.Count; ++index)
        {
          // Each line is the key name passed through CNSTextHelper.ExpandString with width 35, a
          // space, then the value's ToString, or "<null>" when the value is null.
          string sLine = string.Format("{0} {1}", CNSTextHelper.ExpandString(optionsIndexes.Keys[index].ToString(), 35), optionsIndexes.Values[index] == null ? "<null>" : optionsIndexes.Values[index].ToString());
          iLogger.Write(sLine, informationContent);
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Maps a name back to its enum value by scanning the integers 0 to 99 and comparing each
    /// value's ToString with the input. The match is exact and case-sensitive. A null, empty or
    /// unmatched name, or a member whose value lies outside that range, gives Invalid.
    /// </summary>
    public virtual PlOptionIdx ConvertToPlOptionIdx(string sOptName)
    {
      if (sOptName == null || sOptName == string.Empty)
        return PlOptionIdx.Invalid;
      for (int index = 0; index < 100; ++index)
      {
        if (sOptName == ((PlOptionIdx) index).ToString())
          return (PlOptionIdx) index;
      }
      return PlOptionIdx.Invalid;
    }
  }
}
