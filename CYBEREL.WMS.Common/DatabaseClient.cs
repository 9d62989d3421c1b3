/*
 * Wraps ADO.NET so callers pass SQL text plus SQLParameter name/value pairs and get back either
 * filled result tables or an affected-row count. Both public methods read the named connection
 * string entry, get the provider factory from its provider name, build a connection and a command
 * through CreateConnection and CreateCommand, and dispose both when the call ends. No connection
 * or state is kept between calls.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace CYBEREL.WMS.Database.Client
{
    /// <summary>
    /// Runs SQL batches through the ADO.NET provider and connection string of the
    /// "DatabaseClient" entry of connectionStrings in the program's config. Each call opens its
    /// own connection.
    /// </summary>
    public static class DatabaseClient
    {
        private const string CONNECTION_NAME = "DatabaseClient";

        /// <summary>
        /// Returns every result set of the batch; Tables[0] is the first SELECT's.
        /// </summary>
        public static DataSet ExecuteQuery(string query, params SQLParameter[] parameters)
        {
            DataSet result = new DataSet();
            ConnectionStringSettings settings = Settings();
            DbProviderFactory factory = DbProviderFactories.GetFactory(settings.ProviderName);
            using (DbConnection connection = CreateConnection(factory, settings))
            using (DbCommand command = CreateCommand(connection, query, parameters))
            {
                // The connection is not opened here: Fill opens a closed connection itself and
                // closes it again when it is done.
                DbDataAdapter adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(result);
            }
            return result;
        }

        public static int ExecuteNonQuery(string query, params SQLParameter[] parameters)
        {
            ConnectionStringSettings settings = Settings();
            using (DbConnection connection = CreateConnection(DbProviderFactories.GetFactory(settings.ProviderName), settings))
            using (DbCommand command = CreateCommand(connection, query, parameters))
            {
                // Unlike the adapter path, ExecuteNonQuery needs an open connection, so it is
                // opened before the command runs and the using blocks close it afterwards.
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        private static ConnectionStringSettings Settings()
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[CONNECTION_NAME];
            // A missing entry fails here, with a message naming it, before any factory or
            // connection is created.
            if (settings == null)
                throw new Exception("V konfiguraci chybí připojení " + CONNECTION_NAME + "!");
            return settings;
        }

        private static DbConnection CreateConnection(DbProviderFactory factory, ConnectionStringSettings settings)
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            return connection;
        }

        private static DbCommand CreateCommand(DbConnection connection, string query, SQLParameter[] parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = query;
            // A null parameters array leaves the command with no parameters.
            if (parameters != null)
            {
                foreach (SQLParameter parameter in parameters)
                {
                    // A name without '@' gets it, as SqlClient does.
                    DbParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = parameter.Name.StartsWith("@") ? parameter.Name : "@" + parameter.Name;
                    // A null Value is sent as DBNull.Value; for example, name "Cislo" with value
                    // null becomes parameter "@Cislo" bound to SQL NULL.
                    dbParameter.Value = parameter.Value ?? DBNull.Value;
                    command.Parameters.Add(dbParameter);
                }
            }
            return command;
        }
    }
}
