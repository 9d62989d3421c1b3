// Stand-in for Microsoft SQL Server (see StandIn.cs): runs one T-SQL batch on SQLite. ScriptDom
// splits the batch into statements; control flow, variables, table variables and procedure calls
// run here, and every other statement runs on SQLite after Rewriter has edited its text.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal sealed class BatchRunner
    {
        internal const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly SqliteConnection _db;

        /// <summary>
        /// One table for each SELECT that returns rows to the caller, in order.
        /// </summary>
        public readonly List<DataTable> Results = new List<DataTable>();
        public int RowsAffected;

        private sealed class Scope
        {
            public string Text;
            public IList<TSqlParserToken> Tokens;
            public Dictionary<string, object> Variables;
            public List<string> Tables = new List<string>();
        }

        public BatchRunner(SqliteConnection db)
        {
            _db = db;
        }

        public void Run(string text, IDictionary<string, object> variables)
        {
            TSqlScript script = Parse(text);
            Scope scope = new Scope { Text = text, Tokens = script.ScriptTokenStream, Variables = new Dictionary<string, object>(variables, StringComparer.OrdinalIgnoreCase) };
            try
            {
                foreach (TSqlBatch batch in script.Batches)
                    foreach (TSqlStatement statement in batch.Statements)
                        Execute(statement, scope);
            }
            finally
            {
                DropTables(scope);
            }
        }

        private static TSqlScript Parse(string text)
        {
            IList<ParseError> errors;
            TSqlFragment fragment = new TSql160Parser(false).Parse(new StringReader(text), out errors);
            // Only the first parse error is reported, and as a plain Exception, where SqlClient
            // raises a SqlException.
            if (errors.Count > 0)
                throw new Exception(errors[0].Message);
            return (TSqlScript)fragment;
        }

        private void DropTables(Scope scope)
        {
            foreach (string table in scope.Tables)
                NonQuery("DROP TABLE IF EXISTS temp." + Rewriter.Quote(table), new string[0], scope.Variables);
        }

        private void Execute(TSqlStatement statement, Scope scope)
        {
            if (statement is BeginEndBlockStatement)
            {
                foreach (TSqlStatement inner in ((BeginEndBlockStatement)statement).StatementList.Statements)
                    Execute(inner, scope);
            }
            else if (statement is IfStatement)
            {
                IfStatement ifStatement = (IfStatement)statement;
                Rewriter predicate = Rewrite(ifStatement.Predicate, scope);
                if (Convert.ToInt64(Query("SELECT CASE WHEN " + predicate.Sql + " THEN 1 ELSE 0 END", predicate.Variables, scope.Variables).Rows[0][0]) == 1)
                    Execute(ifStatement.ThenStatement, scope);
                else if (ifStatement.ElseStatement != null)
                    Execute(ifStatement.ElseStatement, scope);
            }
            else if (statement is DeclareVariableStatement)
            {
                foreach (DeclareVariableElement element in ((DeclareVariableStatement)statement).Declarations)
                    scope.Variables[element.VariableName.Value] = element.Value == null ? DBNull.Value : Evaluate(element.Value, scope);
            }
            else if (statement is DeclareTableVariableStatement)
            {
                DeclareTableVariableBody body = ((DeclareTableVariableStatement)statement).Body;
                string columns = string.Join(", ", body.Definition.ColumnDefinitions.Select(c => "[" + c.ColumnIdentifier.Value + "] " + Source(c.DataType, scope)));
                NonQuery("CREATE TEMP TABLE " + Rewriter.Quote(body.VariableName.Value) + " (" + columns + ")", new string[0], scope.Variables);
                scope.Tables.Add(body.VariableName.Value);
            }
            else if (statement is SetVariableStatement)
            {
                SetVariableStatement set = (SetVariableStatement)statement;
                scope.Variables[set.Variable.Name] = Evaluate(set.Expression, scope);
            }
            else if (statement is ExecuteStatement)
            {
                ExecuteProcedure((ExecutableProcedureReference)((ExecuteStatement)statement).ExecuteSpecification.ExecutableEntity, scope);
            }
            else if (statement is CreateTableStatement)
            {
                CreateTable((CreateTableStatement)statement, scope);
            }
            else if (statement is CreateProcedureStatement)
            {
                // Procedures are kept as source text in a __procedures table, and a second CREATE
                // PROCEDURE of the same name silently replaces the first, where SQL Server raises
                // an error.
                NonQuery("CREATE TABLE IF NOT EXISTS __procedures (Name TEXT PRIMARY KEY COLLATE NOCASE, Body TEXT)", new string[0], scope.Variables);
                NonQuery("INSERT OR REPLACE INTO __procedures (Name, Body) VALUES (@name, @body)", new[] { "@name", "@body" },
                    new Dictionary<string, object> { { "@name", ((CreateProcedureStatement)statement).ProcedureReference.Name.BaseIdentifier.Value }, { "@body", Source(statement, scope) } });
            }
            else if (statement is SelectStatement)
            {
                Rewriter select = Rewrite(statement, scope);
                Results.Add(Query(select.Sql, select.Variables, scope.Variables));
            }
            else if (statement is InsertStatement && ((InsertStatement)statement).InsertSpecification.OutputIntoClause != null)
            {
                InsertOutputInto((InsertStatement)statement, scope);
            }
            else if (statement is InsertStatement || statement is UpdateStatement || statement is DeleteStatement)
            {
                Rewriter change = Rewrite(statement, scope);
                RowsAffected += NonQuery(change.Sql, change.Variables, scope.Variables);
            }
            else
            {
                throw new NotSupportedException("SQL Server stand-in: " + statement.GetType().Name + " is not supported.");
            }
        }

        /// <summary>
        /// INSERT ... OUTPUT inserted.X INTO @table runs as INSERT ... RETURNING X, and the
        /// returned rows go into the table variable.
        /// </summary>
        private void InsertOutputInto(InsertStatement statement, Scope scope)
        {
            OutputIntoClause output = statement.InsertSpecification.OutputIntoClause;
            Rewriter insert = Rewrite(statement, scope);
            DataTable returned = Query(insert.Sql, insert.Variables, scope.Variables);

            string target = Rewriter.Quote(((VariableTableReference)output.IntoTable).Variable.Name);
            string columns = output.IntoTableColumns.Count == 0 ? string.Empty
                : " (" + string.Join(", ", output.IntoTableColumns.Select(c => "[" + c.MultiPartIdentifier.Identifiers.Last().Value + "]")) + ")";
            string[] names = returned.Columns.Cast<DataColumn>().Select(c => "@p" + c.Ordinal).ToArray();
            foreach (DataRow row in returned.Rows)
            {
                NonQuery("INSERT INTO " + target + columns + " VALUES (" + string.Join(", ", names) + ")", names,
                    names.Select((n, i) => new { n, v = row[i] }).ToDictionary(p => p.n, p => p.v));
            }
            RowsAffected += returned.Rows.Count;
        }

        private void CreateTable(CreateTableStatement statement, Scope scope)
        {
            List<string> columns = new List<string>();
            foreach (ColumnDefinition column in statement.Definition.ColumnDefinitions)
            {
                // An IDENTITY column becomes SQLite's rowid, numbered from 1 as SQL Server does.
                if (column.IdentityOptions != null)
                {
                    // Seed and increment are ignored: SQLite numbers a new row one past the
                    // largest rowid present, so a number freed by deleting the last row is given
                    // out again, which SQL Server's IDENTITY does not do.
                    columns.Add("[" + column.ColumnIdentifier.Value + "] INTEGER PRIMARY KEY");
                    continue;
                }
                // Only the type and any DEFAULT survive: NULL, PRIMARY KEY, UNIQUE, CHECK and
                // foreign-key column constraints are dropped, as are all table-level constraints.
                string definition = "[" + column.ColumnIdentifier.Value + "] " + Source(column.DataType, scope);
                if (column.DefaultConstraint != null)
                    definition += " DEFAULT (" + Rewrite(column.DefaultConstraint.Expression, scope).Sql + ")";
                columns.Add(definition);
            }
            // The schema and database parts of the name are dropped, so dbo.Items and Items name
            // the same table.
            NonQuery("CREATE TABLE [" + statement.SchemaObjectName.BaseIdentifier.Value + "] (" + string.Join(", ", columns) + ")", new string[0], scope.Variables);
        }

        /// <summary>
        /// Positional arguments; a bare name such as Inventaries is passed as a string; OUTPUT
        /// arguments get the procedure's parameter back.
        /// </summary>
        private void ExecuteProcedure(ExecutableProcedureReference call, Scope scope)
        {
            string name = call.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
            DataTable found;
            try
            {
                found = Query("SELECT Body FROM __procedures WHERE Name = @name", new[] { "@name" }, new Dictionary<string, object> { { "@name", name } });
            }
            catch (SqliteException)
            {
                found = new DataTable();
            }
            if (found.Rows.Count == 0)
                throw new Exception("Could not find stored procedure '" + name + "'.");

            string text = (string)found.Rows[0][0];
            TSqlScript script = Parse(text);
            CreateProcedureStatement procedure = (CreateProcedureStatement)script.Batches[0].Statements[0];
            Scope inner = new Scope { Text = text, Tokens = script.ScriptTokenStream, Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) };
            for (int i = 0; i < procedure.Parameters.Count; i++)
            {
                // Arguments bind by position only: a named argument such as @Count = 5 still fills
                // the parameter at its own position, and a missing argument gives NULL rather than
                // the parameter's default or SQL Server's error.
                ScalarExpression argument = i < call.Parameters.Count ? call.Parameters[i].ParameterValue : null;
                inner.Variables[procedure.Parameters[i].VariableName.Value] = argument == null ? DBNull.Value
                    : argument is ColumnReferenceExpression || (argument is Literal && ((Literal)argument).LiteralType == LiteralType.Identifier) ? Source(argument, scope)
                    : Evaluate(argument, scope);
            }

            try
            {
                foreach (TSqlStatement statement in procedure.StatementList.Statements)
                    Execute(statement, inner);
            }
            finally
            {
                DropTables(inner);
            }

            for (int i = 0; i < call.Parameters.Count && i < procedure.Parameters.Count; i++)
            {
                if (call.Parameters[i].IsOutput && call.Parameters[i].ParameterValue is VariableReference)
                    scope.Variables[((VariableReference)call.Parameters[i].ParameterValue).Name] = inner.Variables[procedure.Parameters[i].VariableName.Value];
            }
        }

        private object Evaluate(ScalarExpression expression, Scope scope)
        {
            Rewriter value = Rewrite(expression, scope);
            return Query("SELECT " + value.Sql, value.Variables, scope.Variables).Rows[0][0];
        }

        private static Rewriter Rewrite(TSqlFragment fragment, Scope scope)
        {
            Rewriter rewriter = new Rewriter(scope.Text, scope.Tokens);
            fragment.Accept(rewriter);
            rewriter.Apply(fragment);
            return rewriter;
        }

        private static string Source(TSqlFragment fragment, Scope scope)
        {
            return scope.Text.Substring(fragment.StartOffset, fragment.FragmentLength);
        }

        private SqliteCommand Command(string sql, IEnumerable<string> names, IDictionary<string, object> values)
        {
            SqliteCommand command = new SqliteCommand(sql, _db);
            foreach (string name in names.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                object value;
                if (!values.TryGetValue(name, out value))
                    throw new Exception("Must declare the scalar variable \"" + name + "\".");
                command.Parameters.AddWithValue(name.ToLowerInvariant(), ToSqlite(value));
            }
            return command;
        }

        /// <summary>
        /// Values are stored the way they are read back: decimals as numbers, Guids and dates as
        /// the text that NEWID() and GETDATE() give.
        /// </summary>
        private static object ToSqlite(object value)
        {
            if (value == null)
                return DBNull.Value;
            if (value is decimal)
                return decimal.Truncate((decimal)value) == (decimal)value ? (object)(long)(decimal)value : (double)(decimal)value;
            if (value is Guid)
                return value.ToString();
            if (value is DateTime)
                return ((DateTime)value).ToString(DATE_FORMAT);
            if (value is bool)
                return (bool)value ? 1L : 0L;
            return value;
        }

        private int NonQuery(string sql, IEnumerable<string> names, IDictionary<string, object> values)
        {
            using (SqliteCommand command = Command(sql, names, values))
                return command.ExecuteNonQuery();
        }

        private DataTable Query(string sql, IEnumerable<string> names, IDictionary<string, object> values)
        {
            using (SqliteCommand command = Command(sql, names, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                Type[] declared = new Type[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                    declared[i] = reader.GetFieldType(i);

                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                    rows.Add(row);
                }

                DataTable table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Duplicate names (SELECT * over a join) get a number, as SqlDataAdapter does.
                    string name = reader.GetName(i);
                    string unique = name;
                    for (int n = 1; table.Columns.Contains(unique); n++)
                        unique = name + n;
                    table.Columns.Add(unique, ColumnType(declared[i], reader.GetDataTypeName(i), rows.Select(r => r[i])));
                }
                foreach (object[] row in rows)
                {
                    for (int i = 0; i < row.Length; i++)
                        if (row[i] != DBNull.Value && row[i].GetType() != table.Columns[i].DataType)
                            row[i] = Convert.ChangeType(row[i], table.Columns[i].DataType);
                    table.Rows.Add(row);
                }
                return table;
            }
        }

        /// <summary>
        /// SQLite gives INTEGER PRIMARY KEY and whole-number expressions as Int64 and fractions as
        /// Double, where SQL Server gives int and decimal: whole numbers that fit come back Int32
        /// (bigint stays Int64), and any fraction makes the column Decimal.
        /// </summary>
        private static Type ColumnType(Type declared, string declaredName, IEnumerable<object> values)
        {
            // Column types follow the returned values rather than the declared types: 1 and 7 read
            // back as Int32, and 1 and 2.5 as Decimal, even from a column declared smallint or
            // float.
            List<object> present = values.Where(v => v != DBNull.Value).ToList();
            if (present.Count == 0)
                return declared == typeof(long) ? typeof(int) : declared;
            if (present.All(v => v is long || v is int))
                return declaredName.ToUpperInvariant().Contains("BIGINT") || present.Any(v => Convert.ToInt64(v) > int.MaxValue || Convert.ToInt64(v) < int.MinValue) ? typeof(long) : typeof(int);
            if (present.All(v => v is long || v is int || v is double || v is decimal))
                return typeof(decimal);
            Type first = present[0].GetType();
            return present.All(v => v.GetType() == first) ? first : typeof(object);
        }
    }
}
