using System;
using System.Data;
using System.Linq;

namespace RepositoryAccess.Tests
{
    /// <summary>
    /// A repository of an engine that can't run here: every query gives the table set in Result,
    /// except the schema query of DatabaseFunctions, which gives the columns set in Schema.
    /// </summary>
    internal class FakeRepository : EARepository
    {
        private readonly EARepositoryType Type;
        internal DataTable Schema = Table(2, "t_object", "Name", "T_OBJECT ", "Note ", "t_unknown", "x");
        internal DataTable Result = new DataTable();

        internal FakeRepository(EARepositoryType type)
        {
            Type = type;
            DBFunctions = new DatabaseFunctions(this);
        }

        /// <summary>
        /// A table of the given number of string columns, filled row by row with the values.
        /// </summary>
        internal static DataTable Table(int columns, params string[] values)
        {
            DataTable table = new DataTable();
            for (int i = 0; i < columns; i++) { table.Columns.Add("c" + i); }
            for (int i = 0; i < values.Length; i += columns) { table.Rows.Add(values.Skip(i).Take(columns).ToArray()); }
            return table;
        }

        internal DatabaseFunctions Functions { get { return DBFunctions; } }
        public override string ConnectionString { get { return "fake"; } }
        public override EARepositoryType GetRepositoryType() { return Type; }
        public override int LibraryVersion { get { throw new NotImplementedException(); } }

        public override void ExecuteSQLStatement(string sqlStatement, out DataTable table)
        {
            table = sqlStatement.ToLower().Contains("as columnname") ? Schema : Result;
        }

        internal override byte[] GetDiagramImage(EADiagram diagram) { throw new NotImplementedException(); }
        public override bool OpenFile(string filePath) { throw new NotImplementedException(); }
        public override void CloseFile() { throw new NotImplementedException(); }
        public override void Exit() { throw new NotImplementedException(); }
        internal override string GetFormatFromField(EAFieldFormat outputFormat, string input) { throw new NotImplementedException(); }
    }
}
