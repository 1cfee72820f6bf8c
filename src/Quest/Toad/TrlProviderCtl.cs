/*
 * Defines two sets of data source string constants: DbProviders gives provider names and
 * TrlSchemes gives scheme names. A second namespace adds the AttrParms category labels. The two
 * sets do not match one to one. TeamServer, DB2ZOS, Sybase, TextCsv and the SQL Azure variants
 * have no scheme entry, TrlSchemes adds LocalDbHetero, and casing differs between them, so code
 * that maps one set to the other cannot rely on matching strings.
 */
using System.Windows.Forms;
using Quest.Compare.Schema.Common.Pl.Properties;

using PlInterfacesNodeId = Quest.Compare.Schema.Common.PlInterfaces.NodeId;

namespace Quest.Toad
{
  /// <summary>
  /// Data source provider names.
  /// </summary>
  internal static class DbProviders
  {
    internal const string Access = "Access";

    internal const string CloudDB = "Cloud Database";

    internal const string TeamServer = "TeamServer";

    internal const string DB2 = "DB2";

    internal const string DB2ZOS = "DB2ZOS";

    internal const string Excel = "Excel";

    internal const string LocalDB = "Local Storage";

    internal const string MySQL = "MySQL";

    internal const string Odbc = "Odbc";

    internal const string Oracle = "Oracle";

    internal const string PostgreSQL = "PostgreSQL";

    internal const string Sybase = "Sybase";

    /// <summary>
    /// The value is ASE, while TrlSchemes.SybaseASE is Sybase, the same string as
    /// DbProviders.Sybase.
    /// </summary>
    internal const string SybaseASE = "ASE";

    internal const string SybaseIQ = "IQ";

    internal const string SybaseSqlAnywhere = "SQLAnywhere";

    internal const string SapHana = "SAP Hana";

    internal const string SqlServer = "SqlServer";

    internal const string SqlAzure = "SqlAzure";

    internal const string SqlAzureDW = "SqlAzureDW";

    internal const string SqlAzureManagedInstance = "SqlAzureManagedInstance";

    internal const string SqlServerPDW = "PDW";

    internal const string Teradata = "Teradata";

    internal const string TextCsv = "TextCsv";
  } // internal static class DbProviders

  internal static class TrlSchemes
  {
    internal const string Access = "access";

    internal const string CloudDB = "cloud";

    internal const string DB2 = "db2";

    internal const string Excel = "excel";

    internal const string LocalDB = "localdb";

    internal const string LocalDbHetero = "heterodb";

    internal const string MySQL = "mysql";

    internal const string Odbc = "odbc";

    internal const string Oracle = "oracle";

    internal const string PostgreSQL = "postgres";

    /// <summary>
    /// Declared public, but the enclosing class is internal, so it is still visible only inside the
    /// assembly; the same holds for SybaseSqlAnywhere.
    /// </summary>
    public const string SybaseASE = "Sybase";

    internal const string SybaseIQ = "IQ";

    public const string SybaseSqlAnywhere = "SQLAnywhere";

    /// <summary>
    /// The same text, SAP Hana, is used in both sets, unlike the lower-case schemes such as oracle.
    /// </summary>
    internal const string SapHana = "SAP Hana";

    internal const string SqlServer = "sqlserver";

    internal const string Teradata = "teradata";

  } // internal static class TrlSchemes
}

namespace Quest.Compare.Schema.Common.Pl
{
  /// <summary>
  /// Custom attribute parameters used in Compare Wizard property grid controls.
  /// </summary>
  public static class AttrParms
  {
    public const string CATEGORY_READ_ONLY = "Read Only";
    public const string CATEGORY_COLLECTIONS = "Node Collections";
  } // class AttrParms
}
