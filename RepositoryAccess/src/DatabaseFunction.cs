/*
 * Builds SQL fragments that differ between the supported repository database types. The
 * constructor reads the repository type and, for every type but ACCESS2007, loads the schema
 * catalog into a map from known table enum values to their column names. EscapeColumnName uses
 * that map to quote a column in the spelling the database stores. Coalesce and StringLength only
 * switch on the stored type. All three methods depend on the state the constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace RepositoryAccess
{
  public class DatabaseFunction
  {
    /// <summary>
    /// Holds column names as the catalog spells them, with spaces removed, for each recognized
    /// table; it stays null for ACCESS2007.
    /// </summary>
    private Dictionary<DBTableName, List<string>> ColumnNames;
    private EARepositoryType RepositoryType;

    /// <summary>
    /// Unlisted repository types throw, and so does a catalog query that returns no rows, so a
    /// constructed object always has a filled map or is Jet.
    /// </summary>
    internal DatabaseFunction(EARepository repository)
    {
      if (log.IsInfoEnabled)
        log.Info("Entering function");
      if (repository == null)
        throw new ArgumentNullException("repository");
      RepositoryType = repository.GetRepositoryType();
      if (log.IsInfoEnabled)
        log.Info("RepositoryType=" + RepositoryType);
      string sql;
      switch (RepositoryType)
      {
        case EARepositoryType.SQLSVR:
        case EARepositoryType.MYSQL:
        case EARepositoryType.POSTGRES:
          sql = "SELECT table_name AS tablename, column_name AS columnname from information_schema.columns";
          break;

        case EARepositoryType.FIREBIRD:
          sql = "SELECT rdb$relation_name AS tablename, rdb$field_name AS columnname FROM rdb$relation_fields";
          break;

        case EARepositoryType.ORACLE:
          sql = "SELECT table_name AS tablename, column_name AS columnname FROM user_tab_columns";
          break;

        case EARepositoryType.ACCESS2007:
          // We do not need to do anything for a Jet repository.
          if (log.IsInfoEnabled)
            log.Info("Exiting function");
          return;

        default:
          throw new NotImplementedException("Repository type \"" + RepositoryType + "\" is not implemented.");
      }
      ColumnNames = new Dictionary<DBTableName, List<string>>();
      DataTable tableColumns;
      repository.ExecuteSQLStatement(sql, out tableColumns);
      if (tableColumns.Rows.Count == 0)
        throw new Exception("Repository access error. Could not get database schema.");
      for (int i = 0; i < tableColumns.Rows.Count; i++)
      {
        DBTableName dbTableName;
        // Catalog names are stripped of spaces and lowercased before matching, so Firebird's
        // padded rdb$ names also match; rows naming no enum member are skipped.
        if (Enum.TryParse(tableColumns.Rows[i][0].ToString().Replace(" ", "").ToLower(), out dbTableName))
        {
          if (!ColumnNames.ContainsKey(dbTableName))
            ColumnNames.Add(dbTableName, new List<string>());
          ColumnNames[dbTableName].Add(tableColumns.Rows[i][1].ToString().Replace(" ", ""));
        }
      }
      if (log.IsInfoEnabled)
        log.Info("Exiting function");
    }

    /// <summary>
    /// Matches the requested name case-insensitively and returns the stored spelling quoted. For
    /// example, asking for objectid when the catalog holds Object_ID gives "Object_ID" in double
    /// quotes, or in backticks on MySQL. A table missing from the map makes the dictionary indexer
    /// throw.
    /// </summary>
    internal string EscapeColumnName(DBTableName tableName, string columnName)
    {
      if (columnName == null)
        throw new ArgumentNullException("columnName");
      // Jet's column names are caseless.
      if (RepositoryType == EARepositoryType.ACCESS2007)
        return columnName;
      string escapeCharacter = "\"";
      if (RepositoryType == EARepositoryType.MYSQL)
        escapeCharacter = "`";
      List<string> columns = ColumnNames[tableName];
      for (int i = 0; i < columns.Count; i++)
      {
        if (string.Equals(columns[i], columnName, StringComparison.OrdinalIgnoreCase))
          return escapeCharacter + columns[i] + escapeCharacter;
      }
      throw new ArgumentException("Could not find \"" + columnName + "\" for table \"" + tableName + "\" in the database schema.");
    }

    /// <summary>
    /// columnName is inserted verbatim, so pass an already escaped name. For Jet the null test is
    /// written with IIF, so column x with value 0 gives IIF(x IS NULL,0,x).
    /// </summary>
    internal string Coalesce(string columnName, short value)
    {
      if (RepositoryType == EARepositoryType.ACCESS2007)
        return "IIF(" + columnName + " IS NULL," + value + "," + columnName + ")";
      else
        return "COALESCE(" + columnName + "," + value + ")";
    }

    /// <summary>
    /// Maps each dialect to its own character-length function name.
    /// </summary>
    internal string StringLength(string argument)
    {
      switch (RepositoryType)
      {
        case EARepositoryType.MYSQL:
        case EARepositoryType.POSTGRES:
        case EARepositoryType.FIREBIRD:
          return "CHAR_LENGTH(" + argument + ")";

        case EARepositoryType.ORACLE:
          return "LENGTH(" + argument + ")";

        case EARepositoryType.ACCESS2007:
        case EARepositoryType.SQLSVR:
          return "LEN(" + argument + ")";

        default:
          throw new NotImplementedException("Repository type \"" + RepositoryType + "\" is not implemented.");
      }
    }

    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
  }

  public enum DBDataType
  {
    BOOLEAN,
    STRING
  }
}
