/*
 * Wraps one command created from a connection and assembles it step by step. SetQuery stores the
 * SQL, and each AddParameter overload attaches a parameter whose DbType matches its CLR type.
 * Build writes the SQL into the command and returns it. SetQuery and AddParameter return the
 * builder for chaining.
 */
using System.Data;
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Services
{
    internal class DbCommandBuilder
    {
        private readonly DbCommand command;
        /// <summary>
        /// Held here until Build, so the query may be set before or after parameters; the last
        /// SetQuery wins.
        /// </summary>
        private string sql;

        public DbCommandBuilder(DbConnection connection)
        {
            command = connection.CreateCommand();
        }

        public DbCommandBuilder(DbConnection connection, string sql)
            : this(connection)
        {
            SetQuery(sql);
        }

        public DbCommandBuilder SetQuery(string sql)
        {
            this.sql = sql;
            return this;
        }

        public DbParameterCollection GetParameters()
        {
            return command.Parameters;
        }

        public DbCommandBuilder AddParameter(string name, string value)
        {
            return AddParameter(name, value, DbType.String);
        }

        public DbCommandBuilder AddParameter(string name, int value)
        {
            return AddParameter(name, value, DbType.Int32);
        }

        public DbCommandBuilder AddParameter(string name, uint value)
        {
            return AddParameter(name, value, DbType.UInt32);
        }

        public DbCommandBuilder AddParameter(string name, byte value)
        {
            return AddParameter(name, value, DbType.Byte);
        }

        public DbCommandBuilder AddParameter(string name, ushort value)
        {
            return AddParameter(name, value, DbType.UInt16);
        }

        /// <summary>
        /// Each public overload routes here with a fixed DbType; for example, a uint value becomes
        /// a DbType.UInt32 parameter added to the command at once.
        /// </summary>
        private DbCommandBuilder AddParameter(string name, object value, DbType dbType)
        {
            var param = command.CreateParameter();
            param.ParameterName = name;
            param.Value = value;
            param.DbType = dbType;
            command.Parameters.Add(param);
            return this;
        }

        /// <summary>
        /// Returns the same command on each call, keeping the parameters added before.
        /// </summary>
        public DbCommand Build()
        {
            var sqlText = sql;
            command.CommandText = sqlText;

            return command;
        }
    }
}
