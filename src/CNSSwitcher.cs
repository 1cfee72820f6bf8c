/*
 * Translates SQL object types into progress steps, display names and icon indexes using two lookup
 * tables that are loaded into dictionaries by Init. Init must run before GetProgressStep or either
 * GetIconIndex overload, or they throw. Each CommonParms row becomes an SQLObject entry holding a
 * resolved name and its step. Each IconIndexes row becomes a step entry holding the icon column
 * chosen for the database kind. An icon lookup by object type goes object type, then step, then
 * icon index, so both dictionaries take part in that path.
 */
using System;
using Quest.Compare.General.Sys;
using System.Collections.Generic;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
  /// <summary>
  /// Holds lookup state in instance dictionaries, so the shared Instance and any separately
  /// constructed object each need their own Init call.
  /// </summary>
  public class CNSSwitcher : ICNSSwitcher
  {
    #region Implementation of ICNSSwitcher
    /// <summary>
    /// Each row pairs a boxed SQLObject with a boxed ProgressSteps, in that order, because Init
    /// unboxes column 0 and column 1 with those casts. An SQLObject may appear only once, since
    /// Init uses Dictionary.Add and a repeat throws ArgumentException. Several objects may share
    /// one step, as (SQLObject)2 and (SQLObject)5 both map to (ProgressSteps)14. The getter builds
    /// a new array on each read, and a subclass can override it to supply a different table.
    /// </summary>
    protected virtual object[][] CommonParms
    {
      get
      {
        return new object[][]{
     // SQL Object type     Progress step
     new object[] { SQLObject.None,ProgressSteps.NONE    }
    ,new object[] { (SQLObject)2  ,(ProgressSteps)14     }
    ,new object[] { (SQLObject)1  ,(ProgressSteps)13     }
    ,new object[] { (SQLObject)38 ,(ProgressSteps)74     }
    ,new object[] { (SQLObject)17 ,(ProgressSteps)56     }
    ,new object[] { (SQLObject)27 ,(ProgressSteps)39     }
    ,new object[] { (SQLObject)28 ,(ProgressSteps)40     }
    ,new object[] { (SQLObject)6  ,(ProgressSteps)61     }
    ,new object[] { (SQLObject)5  ,(ProgressSteps)14     }
    ,new object[] { (SQLObject)21 ,(ProgressSteps)58     }
    ,new object[] { (SQLObject)25 ,(ProgressSteps)37     }
    ,new object[] { (SQLObject)22 ,(ProgressSteps)59     }
    ,new object[] { (SQLObject)20 ,(ProgressSteps)64     }
    ,new object[] { (SQLObject)11 ,(ProgressSteps)65     }
    ,new object[] { (SQLObject)32 ,(ProgressSteps)69     }
    ,new object[] { (SQLObject)24 ,(ProgressSteps)62     }
    ,new object[] { (SQLObject)15 ,(ProgressSteps)17     }
    ,new object[] { (SQLObject)8  ,(ProgressSteps)3      }
    ,new object[] { (SQLObject)4  ,(ProgressSteps)15     }
    ,new object[] { (SQLObject)29 ,(ProgressSteps)78     }
    ,new object[] { (SQLObject)30 ,(ProgressSteps)77     }
    ,new object[] { (SQLObject)31 ,(ProgressSteps)79     }
    ,new object[] { (SQLObject)33 ,(ProgressSteps)70     }
    ,new object[] { (SQLObject)23 ,(ProgressSteps)60     }
    ,new object[] { (SQLObject)12 ,(ProgressSteps)16     }
    ,new object[] { (SQLObject)34 ,(ProgressSteps)71     }
    ,new object[] { (SQLObject)10 ,(ProgressSteps)67     }
    ,new object[] { (SQLObject)19 ,(ProgressSteps)63     }
    ,new object[] { (SQLObject)7  ,(ProgressSteps)2      }
    ,new object[] { (SQLObject)18 ,(ProgressSteps)57     }
    ,new object[] { (SQLObject)35 ,(ProgressSteps)72     }
    ,new object[] { (SQLObject)37 ,(ProgressSteps)73     }
    ,new object[] { (SQLObject)16 ,(ProgressSteps)55     }
    ,new object[] { (SQLObject)36 ,(ProgressSteps)75     }
    ,new object[] { (SQLObject)57 ,(ProgressSteps)18     }
    ,new object[] { (SQLObject)63 ,(ProgressSteps)68     }
    ,new object[] { (SQLObject)61 ,(ProgressSteps)22     }
    ,new object[] { (SQLObject)68 ,(ProgressSteps)6      }
    ,new object[] { (SQLObject)66 ,(ProgressSteps)80     }
    ,new object[] { (SQLObject)62 ,(ProgressSteps)6      }
    ,new object[] { (SQLObject)51 ,(ProgressSteps)50     }
    ,new object[] { (SQLObject)71 ,(ProgressSteps)27     }
    ,new object[] { (SQLObject)45 ,(ProgressSteps)9      }
    ,new object[] { (SQLObject)43 ,(ProgressSteps)28     }
    ,new object[] { (SQLObject)75 ,(ProgressSteps)54     }
    ,new object[] { (SQLObject)56 ,(ProgressSteps)42     }
    ,new object[] { (SQLObject)70 ,(ProgressSteps)25     }
    ,new object[] { (SQLObject)73 ,ProgressSteps.NONE    }
    ,new object[] { (SQLObject)46 ,(ProgressSteps)46     }
    ,new object[] { (SQLObject)47 ,(ProgressSteps)47     }
    ,new object[] { (SQLObject)65 ,(ProgressSteps)20     }
    ,new object[] { (SQLObject)58 ,(ProgressSteps)19     }
    ,new object[] { (SQLObject)60 ,(ProgressSteps)21     }
    ,new object[] { (SQLObject)48 ,(ProgressSteps)43     }
    ,new object[] { (SQLObject)49 ,(ProgressSteps)44     }
    ,new object[] { (SQLObject)44 ,(ProgressSteps)7      }
    ,new object[] { (SQLObject)72 ,(ProgressSteps)48     }
    ,new object[] { (SQLObject)50 ,(ProgressSteps)49     }
    ,new object[] { (SQLObject)67 ,(ProgressSteps)81     }
    ,new object[] { (SQLObject)52 ,(ProgressSteps)51     }
    ,new object[] { (SQLObject)53 ,(ProgressSteps)52     }
    ,new object[] { (SQLObject)54 ,(ProgressSteps)53     }
    ,new object[] { (SQLObject)69 ,(ProgressSteps)24     }
    ,new object[] { (SQLObject)64 ,(ProgressSteps)23     }
    ,new object[] { (SQLObject)74 ,(ProgressSteps)26     }
    ,new object[] { (SQLObject)40 ,(ProgressSteps)10     }
    ,new object[] { (SQLObject)55 ,(ProgressSteps)76     }
    ,new object[] { (SQLObject)42 ,(ProgressSteps)11     }
    ,new object[] { (SQLObject)26 ,(ProgressSteps)38     }
    ,new object[] { (SQLObject)41 ,(ProgressSteps)8      }
    ,new object[] { (SQLObject)77 ,(ProgressSteps)83     }
    ,new object[] { (SQLObject)59 ,(ProgressSteps)84     }
    ,new object[] { (SQLObject)39 ,(ProgressSteps)85     }
    ,new object[] { (SQLObject)78 ,(ProgressSteps)86     }
    ,new object[] { (SQLObject)79 ,(ProgressSteps)87     }
    ,new object[] { (SQLObject)85 ,(ProgressSteps)34     }
    ,new object[] { (SQLObject)80 ,(ProgressSteps)29     }
    ,new object[] { (SQLObject)84 ,(ProgressSteps)33     }
    ,new object[] { (SQLObject)82 ,(ProgressSteps)31     }
    ,new object[] { (SQLObject)83 ,(ProgressSteps)32     }
    ,new object[] { (SQLObject)81 ,(ProgressSteps)30     }
    ,new object[] { (SQLObject)89 ,(ProgressSteps)82     }
    ,new object[] { (SQLObject)93 ,(ProgressSteps)36     }
    ,new object[] { (SQLObject)95 ,(ProgressSteps)41     }
    ,new object[] { (SQLObject)96 ,(ProgressSteps)41     }
  };
      }
    }


    /// <summary>
    /// Each row holds a step and then two boxed ints, one per database column; Init reads column 1
    /// or 2, so every row needs both. Steps must be unique, for the same Dictionary.Add reason as
    /// CommonParms. The ProgressSteps.NONE row matters, because GetProgressStep returns NONE for
    /// unknown object types, and that row then supplies their icon instead of -1.
    /// </summary>
    protected virtual object[][] IconIndexes
    {
      get
      {
        return new object[][]{
        //    indStep              DB_Idx=1  DB_Idx=2
         new object[] { (ProgressSteps)18  ,81    ,81    }
        ,new object[] { (ProgressSteps)68  ,180   ,180   }
        ,new object[] { (ProgressSteps)74  ,169   ,0     }
        ,new object[] { (ProgressSteps)56  ,117   ,0     }
        ,new object[] { (ProgressSteps)39  ,0     ,0     }
        ,new object[] { (ProgressSteps)34  ,222   ,0     }
        ,new object[] { (ProgressSteps)22  ,21    ,21    }
        ,new object[] { (ProgressSteps)40  ,0     ,0     }
        ,new object[] { (ProgressSteps)61  ,165   ,0     }
        ,new object[] { (ProgressSteps)29  ,5     ,5     }
        ,new object[] { (ProgressSteps)35  ,5     ,5     }
        ,new object[] { (ProgressSteps)80  ,212   ,212   }
        ,new object[] { (ProgressSteps)14  ,157   ,33    }
        ,new object[] { (ProgressSteps)6   ,73    ,73    }
        ,new object[] { (ProgressSteps)50  ,0     ,146   }
        ,new object[] { (ProgressSteps)58  ,113   ,0     }
        ,new object[] { (ProgressSteps)5   ,0     ,0     }
        ,new object[] { (ProgressSteps)27  ,126   ,126   }
        ,new object[] { (ProgressSteps)37  ,0     ,0     }
        ,new object[] { (ProgressSteps)59  ,149   ,0     }
        ,new object[] { (ProgressSteps)1   ,70    ,70    }
        ,new object[] { (ProgressSteps)64  ,145   ,0     }
        ,new object[] { (ProgressSteps)9   ,29    ,29    }
        ,new object[] { (ProgressSteps)65  ,169   ,0     }
        ,new object[] { (ProgressSteps)69  ,169   ,0     }
        ,new object[] { (ProgressSteps)28  ,77    ,77    }
        ,new object[] { (ProgressSteps)54  ,105   ,0     }
        ,new object[] { (ProgressSteps)42  ,0     ,106   }
        ,new object[] { (ProgressSteps)25  ,45    ,45    }
        ,new object[] { (ProgressSteps)33  ,223   ,0     }
        ,new object[] { (ProgressSteps)31  ,220   ,0     }
        ,new object[] { (ProgressSteps)32  ,221   ,0     }
        ,new object[] { (ProgressSteps)45  ,0     ,122   }
        ,new object[] { (ProgressSteps)47  ,0     ,134   }
        ,new object[] { (ProgressSteps)46  ,0     ,130   }
        ,new object[] { (ProgressSteps)20  ,85    ,85    }
        ,new object[] { (ProgressSteps)19  ,89    ,89    }
        ,new object[] { (ProgressSteps)21  ,208   ,208   }
        ,new object[] { (ProgressSteps)30  ,5     ,5     }
        ,new object[] { (ProgressSteps)36  ,5     ,0     }
        ,new object[] { (ProgressSteps)62  ,161   ,0     }
        ,new object[] { (ProgressSteps)43  ,0     ,114   }
        ,new object[] { (ProgressSteps)44  ,0     ,118   }
        ,new object[] { (ProgressSteps)7   ,45    ,45    }
        ,new object[] { (ProgressSteps)48  ,0     ,110   }
        ,new object[] { (ProgressSteps)41  ,5     ,5     }
        ,new object[] { (ProgressSteps)49  ,0     ,110   }
        ,new object[] { (ProgressSteps)17  ,129   ,0     }
        ,new object[] { (ProgressSteps)3   ,33    ,33    }
        ,new object[] { (ProgressSteps)81  ,101   ,101   }
        ,new object[] { (ProgressSteps)4   ,0     ,0     }
        ,new object[] { (ProgressSteps)78  ,226   ,0     }
        ,new object[] { (ProgressSteps)77  ,224   ,0     }
        ,new object[] { (ProgressSteps)79  ,225   ,0     }
        ,new object[] { (ProgressSteps)51  ,0     ,150   }
        ,new object[] { (ProgressSteps)52  ,0     ,154   }
        ,new object[] { (ProgressSteps)53  ,0     ,158   }
        ,new object[] { (ProgressSteps)15  ,133   ,61    }
        ,new object[] { (ProgressSteps)24  ,97    ,97    }
        ,new object[] { (ProgressSteps)13  ,0     ,0     }
        ,new object[] { (ProgressSteps)70  ,169   ,0     }
        ,new object[] { ProgressSteps.NONE ,5     ,105   }
        ,new object[] { (ProgressSteps)12  ,0     ,0     }
        ,new object[] { (ProgressSteps)60  ,153   ,0     }
        ,new object[] { (ProgressSteps)23  ,101   ,101   }
        ,new object[] { (ProgressSteps)26  ,109   ,61    }
        ,new object[] { (ProgressSteps)10  ,49    ,49    }
        ,new object[] { (ProgressSteps)16  ,121   ,0     }
        ,new object[] { (ProgressSteps)76  ,184   ,184   }
        ,new object[] { (ProgressSteps)83  ,204   ,204   }
        ,new object[] { (ProgressSteps)84  ,200   ,200   }
        ,new object[] { (ProgressSteps)85  ,196   ,196   }
        ,new object[] { (ProgressSteps)86  ,192   ,192   }
        ,new object[] { (ProgressSteps)87  ,216   ,216   }
        ,new object[] { (ProgressSteps)71  ,169   ,0     }
        ,new object[] { (ProgressSteps)11  ,53    ,53    }
        ,new object[] { (ProgressSteps)67  ,176   ,176   }
        ,new object[] { (ProgressSteps)63  ,141   ,0     }
        ,new object[] { (ProgressSteps)57  ,137   ,0     }
        ,new object[] { (ProgressSteps)2   ,57    ,57    }
        ,new object[] { (ProgressSteps)38  ,188   ,188   }
        ,new object[] { (ProgressSteps)8   ,61    ,61    }
        ,new object[] { (ProgressSteps)72  ,169   ,0     }
        ,new object[] { (ProgressSteps)75  ,169   ,0     }
        ,new object[] { (ProgressSteps)73  ,169   ,0     }
        ,new object[] { (ProgressSteps)55  ,125   ,0     }
      };
      }
    }



    /// <summary>
    /// Filled only by Init; a nonzero count is what Initialized and the guard checks treat as
    /// ready.
    /// </summary>
    private readonly Dictionary<SQLObject, SQLObjectParms> m_dictObjectTypes = new Dictionary<SQLObject, SQLObjectParms>();
    /// <summary>
    /// Filled by Init from the column of IconIndexes that matches the database passed to Init.
    /// </summary>
    private readonly Dictionary<ProgressSteps, ProgressStepParms> m_dictProgressSteps = new Dictionary<ProgressSteps, ProgressStepParms>();
    /// <summary>
    /// Kept after Init; while it is null, GetSQLObjectName falls back to enum names.
    /// </summary>
    protected ResourceHelper m_resHelper;

    #region Nested type: SQLObjectParms
    /// <summary>
    /// Immutable record of the display name and step for one SQL object type, built once per
    /// CommonParms row during Init.
    /// </summary>
    private class SQLObjectParms
    {
      private readonly string m_sTypeObjectName;
      private readonly ProgressSteps m_indProgressStep;
      public SQLObjectParms(string sTypeObjectName, ProgressSteps indProgressStep)
      {
        m_sTypeObjectName = sTypeObjectName;
        m_indProgressStep = indProgressStep;
      }

      public string TypeObjectName
      {
        get { return m_sTypeObjectName; }
      }

      public ProgressSteps ProgressStep
      {
        get { return m_indProgressStep; }
      }
    }

    #endregion


    #region Nested type: ProgressStepParms
    /// <summary>
    /// Immutable wrapper for the icon index chosen for one step.
    /// </summary>
    private class ProgressStepParms
    {
      private readonly int m_nIconIndex;
      public ProgressStepParms(int nIconIndex)
      {
        m_nIconIndex = nIconIndex;
      }

      public int IconIndex
      {
        get { return m_nIconIndex; }
      }
    }

    #endregion


    /// <summary>
    /// Names are resolved once, during Init, so a resource helper supplied later has no effect
    /// until Init runs again.
    /// </summary>
    private string GetSQLObjectName(SQLObject indType)
    {
      if (m_resHelper == null)
      {
        // Use .ToString in UI
        return indType.ToString();
      }

      // Resource keys are built from the enum name, for example "SQLObject_" followed by
      // indType.ToString(); whatever GetResString returns for a missing key is stored as is.
      string stringToSearch = "SQLObject_" + indType.ToString();

      return m_resHelper.GetResString(stringToSearch);
    }


    /// <summary>
    /// True after any Init, because CommonParms is not empty; it does not check the step
    /// dictionary.
    /// </summary>
    public bool Initialized
    {
      get { return m_dictObjectTypes.Count > 0; }
    }


    /// <summary>
    /// Rebuilds both dictionaries from the tables; calling it again with another database or helper
    /// replaces the previous state.
    /// </summary>
    public virtual void Init(DBInd indDB, ResourceHelper resHelper)
    {
      m_resHelper = resHelper;

      // Clearing first lets a second Init reuse the same keys without Add throwing on duplicates.
      m_dictObjectTypes.Clear();
      m_dictProgressSteps.Clear();
      // Read into a local because the property returns a fresh array on every access.
      object[][] arrCommonParms = CommonParms;
      for (int i = 0; i < arrCommonParms.Length; i++)
      {
        SQLObject indSQLObject = (SQLObject)arrCommonParms[i][0];
        ProgressSteps indProgressStep = (ProgressSteps)arrCommonParms[i][1];

        // Calls GetSQLObjectName, so it uses the helper that was just assigned above.
        SQLObjectParms commonParms = new SQLObjectParms(GetSQLObjectName(indSQLObject), indProgressStep);

        // Add rather than the indexer, so a repeated SQLObject in the table fails loudly here.
        m_dictObjectTypes.Add(indSQLObject, commonParms);
      }

      int nDB_Idx;
      // Only Oracle selects column 2; Sybase, MSSQL and any other value select column 1.
      switch (indDB)
      {
        case DBInd.dbi_ORA:
          nDB_Idx = 2;
          break;
        case DBInd.dbi_SYBASE:
          nDB_Idx = 1;
          break;
        case DBInd.dbi_MSSQL:
          nDB_Idx = 1;
          break;
        default:
          nDB_Idx = 1;
          break;
      }
      // With dbi_ORA the row {(ProgressSteps)14, 157, 33} yields 33; with dbi_MSSQL it yields 157.
      object[][] arrIconIndexes = IconIndexes;
      for (int i = 0; i < arrIconIndexes.Length; i++)
      {
        ProgressSteps indStep = (ProgressSteps)arrIconIndexes[i][0];
        // Unboxes directly to int, so a table cell holding any other boxed type throws
        // InvalidCastException here.
        int nIconIndex = (int)arrIconIndexes[i][nDB_Idx];
        ProgressStepParms iconParms = new ProgressStepParms(nIconIndex);
        // Throws on a repeated step, for the same reason as the object-type loop.
        m_dictProgressSteps.Add(indStep, iconParms);
      }
    }


    /// <summary>
    /// Throws before Init. After Init it returns NONE for any type that is not in CommonParms,
    /// rather than failing.
    /// </summary>
    public ProgressSteps GetProgressStep(SQLObject indObjType)
    {
      // The exception message comes from project resources here, while the icon overload takes it
      // from CommonPLHelper.PLLogger.
      if (m_dictObjectTypes.Count == 0)
      {
        throw new ApplicationException(Properties.Resources.Exc__InitCNSSwitcher);
      }

      if (m_dictObjectTypes.ContainsKey(indObjType))
      {
        SQLObjectParms parms = m_dictObjectTypes[indObjType];
        if (parms == null)
        {
          return ProgressSteps.NONE;
        }
        return parms.ProgressStep;
      }
      else
      {
        return ProgressSteps.NONE;
      }

    }


    /// <summary>
    /// Needs no Init and never throws for an unknown type. Before Init, or for a type missing from
    /// the table, it returns the enum's ToString.
    /// </summary>
    public string GetTypeName(SQLObject indObjType)
    {
      // After Init, the stored name is the one resolved during Init, which is the resource string
      // or the enum name.
      if (m_dictObjectTypes.ContainsKey(indObjType))
      {
        SQLObjectParms parms = m_dictObjectTypes[indObjType];
        if (parms == null)
        {
          return indObjType.ToString();
        }
        return parms.TypeObjectName;
      }
      else
      {
        return indObjType.ToString();
      }

    }


    /// <summary>
    /// Throws before Init, judged by the object-type dictionary rather than the step dictionary. It
    /// returns -1 only for a step that has no row in IconIndexes.
    /// </summary>
    [DoNotUse("ImageListsColl.GetIconIndex(ProgressSteps indProgressStep, ICNSSwitcher switcher)")]
    public int GetIconIndex(ProgressSteps indProgressStep)
    {
      if (m_dictObjectTypes.Count == 0)
      {
        throw new ApplicationException(CommonPLHelper.PLLogger.GetResString("Exc__InitCNSSwitcher"));
      }
      // For example, after Init with dbi_SYBASE, (ProgressSteps)22 returns 21, and a step absent
      // from IconIndexes returns -1.
      if (m_dictProgressSteps.ContainsKey(indProgressStep))
      {
        ProgressStepParms parms = m_dictProgressSteps[indProgressStep];
        if (parms == null)
        {
          return -1;
        }
        else
        {
          return parms.IconIndex;
        }
      }
      else
      {
        return -1;
      }
    }


    /// <summary>
    /// Combines both lookups. For example, after Init with dbi_MSSQL, (SQLObject)2 maps to
    /// (ProgressSteps)14 and then to icon 157. An unlisted object type maps to NONE, which gives 5,
    /// or 105 with Oracle.
    /// </summary>
    [DoNotUse("ImageListsColl.GetIconIndex(SQLObject object, ICNSSwitcher switcher)")]
    public int GetIconIndex(SQLObject indObjOrCollType)
    {
      // This call throws before Init, so the guard in the step overload is never reached from here
      // without initialization.
      ProgressSteps indStep = GetProgressStep(indObjOrCollType);
      return GetIconIndex(indStep);
    }



    /// <summary>
    /// The static instance is created with empty dictionaries, so someone must call Init on it
    /// before its lookups can be used.
    /// </summary>
    private static readonly CNSSwitcher m_iInstance = new CNSSwitcher();

    public static CNSSwitcher Instance
    {
      get { return m_iInstance; }
    }

    #endregion //Implementation of ICNSSwitcher


  }
}
