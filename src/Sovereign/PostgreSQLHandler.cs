/*
 * Runs one SQL statement per call on its own connection and binds the named parameters. It copies
 * every returned row into a DataTable, which stays usable after the connection is closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace Sovereign
{
    public static class PostgreSQLHandler
    {
        //the setting SOVEREIGN_DB, else the local server
        public static string ConnectionString = Environment.GetEnvironmentVariable("SOVEREIGN_DB") ?? "Host=localhost;Username=postgres;Database=sovereign";

        //runs the SQL with its parameters (name to value, or null) and returns the rows
        public static DataTable Query(string sql, Dictionary<string, object> parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    // Each key must match an @name in the SQL; the value's type picks the database
                    // type.
                    if (parameters != null)
                        foreach (KeyValuePair<string, object> parameter in parameters)
                            command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    var table = new DataTable();
                    // Load reads the reader to its end; a statement that returns no rows gives an
                    // empty table.
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                        table.Load(reader);
                    return table;
                }
            }
        }
    }
}
