// Stand-in for Microsoft SQL Server, which cannot be had here: an ADO.NET provider, registered
// through DbProviderFactories in the program's config, that runs each T-SQL batch on an SQLite file
// with Mono.Data.Sqlite (see BatchRunner). It supports what the program's SQL uses, and no more.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new StandInDataAdapter();
        }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
    }

    /// <summary>
    /// Connection string keys: Data Source, the SQLite file (relative to the program's folder);
    /// Scripts, the T-SQL scripts separated by ',' that create a new file.
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        static StandInConnection()
        {
            SqliteFunction.RegisterFunction(typeof(GetDateFunction));
            SqliteFunction.RegisterFunction(typeof(NewIdFunction));
        }

        internal SqliteConnection Sqlite { get; private set; }

        public override string ConnectionString { get; set; }
        /// <summary>
        /// Always empty, where SqlConnection reports the current database name.
        /// </summary>
        public override string Database { get { return string.Empty; } }
        public override string DataSource { get { return Setting("Data Source"); } }
        public override string ServerVersion { get { return "SQLite " + SqliteConnection.SQLiteVersion; } }
        public override ConnectionState State { get { return Sqlite == null ? ConnectionState.Closed : ConnectionState.Open; } }

        private string Setting(string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            return builder.ContainsKey(key) ? builder[key].ToString() : string.Empty;
        }

        private static string FullPath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Trim());
        }

        public override void Open()
        {
            string file = FullPath(DataSource);
            bool isNew = !File.Exists(file);
            Sqlite = new SqliteConnection("Data Source=" + file + ";Version=3");
            Sqlite.Open();
            if (isNew)
            {
                foreach (string script in Setting("Scripts").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    new BatchRunner(Sqlite).Run(File.ReadAllText(FullPath(script)), new Dictionary<string, object>());
                }
            }
        }

        public override void Close()
        {
            if (Sqlite != null)
            {
                Sqlite.Dispose();
                Sqlite = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Transactions are not supported here, where SqlConnection.BeginTransaction would
            // start one.
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }
    }

    public sealed class StandInCommand : DbCommand
    {
        // Holds the parameter collection only; each statement gets its own SQLite command.
        private readonly SqliteCommand _parameters = new SqliteCommand();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return _parameters.Parameters; } }

        protected override DbParameter CreateDbParameter()
        {
            return _parameters.CreateParameter();
        }

        private BatchRunner Run()
        {
            if (string.IsNullOrWhiteSpace(CommandText))
                throw new InvalidOperationException("CommandText property has not been initialized");
            Dictionary<string, object> variables = new Dictionary<string, object>();
            foreach (DbParameter parameter in _parameters.Parameters)
                variables[parameter.ParameterName.ToLowerInvariant()] = parameter.Value;
            BatchRunner runner = new BatchRunner(((StandInConnection)Connection).Sqlite);
            // CommandType is never read, so a StoredProcedure command still runs CommandText as a
            // T-SQL batch, and CommandTimeout sets no limit.
            runner.Run(CommandText, variables);
            return runner;
        }

        public override int ExecuteNonQuery()
        {
            return Run().RowsAffected;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            List<DataTable> results = Run().Results;
            if (results.Count == 0)
                results.Add(new DataTable());
            return new DataTableReader(results.ToArray());
        }

        public override object ExecuteScalar()
        {
            // Throws, where SqlCommand returns the first column of the first row.
            throw new NotSupportedException();
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }
    }

    [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
    public sealed class GetDateFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return DateTime.Now.ToString(BatchRunner.DATE_FORMAT);
        }
    }

    [SqliteFunction(Name = "NEWID", Arguments = 0, FuncType = FunctionType.Scalar)]
    public sealed class NewIdFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return Guid.NewGuid().ToString();
        }
    }
}
