// Stand-in for System.Data.Linq.DataContext and Table<T> (LINQ to SQL): only the members part 075 calls.
// A table reads its mapped columns once and answers the LINQ query over the rows in memory.
using System.Collections;
using System.Data.Common;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        private readonly bool ownsConnection;
        private readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();

        /// <summary>
        /// A connection string that names an Initial Catalog opens SQL Server; any other opens SQLite.
        /// </summary>
        public DataContext(string fileOrServerOrConnection, MappingSource mapping)
            : this(CreateConnection(fileOrServerOrConnection), mapping)
        {
            this.ownsConnection = true;
        }

        public DataContext(IDbConnection connection, MappingSource mapping)
        {
            this.Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            this.Mapping = mapping;
        }

        public IDbConnection Connection { get; }

        public MappingSource Mapping { get; }

        public Table<TEntity> GetTable<TEntity>() where TEntity : class
        {
            if (!this.tables.TryGetValue(typeof(TEntity), out var table))
            {
                table = new Table<TEntity>(this);
                this.tables[typeof(TEntity)] = table;
            }

            return (Table<TEntity>)table;
        }

        internal List<TEntity> Read<TEntity>() where TEntity : class, new()
        {
            // Table and column names come only from the Table and Column attributes, and the
            // MappingSource given to the constructor is never consulted. LINQ to SQL maps through
            // that MappingSource, so an XmlMappingSource there can rename tables and columns.
            var tableName = typeof(TEntity).GetCustomAttribute<TableAttribute>()?.Name ?? typeof(TEntity).Name;
            // SQLite has no schemas: dbo.T200_Sklad is the table T200_Sklad.
            if (this.Connection is SqliteConnection && tableName.Contains('.'))
            {
                tableName = tableName.Substring(tableName.LastIndexOf('.') + 1);
            }

            var columns = (from property in typeof(TEntity).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                           let column = property.GetCustomAttribute<ColumnAttribute>()
                           where column != null
                           select (Name: column.Name ?? property.Name, Member: StorageOf(typeof(TEntity), property, column))).ToList();

            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }

            using var command = this.Connection.CreateCommand();
            command.CommandText = $"SELECT {string.Join(", ", columns.Select(c => Quote(c.Name)))} FROM {string.Join(".", tableName.Split('.').Select(Quote))}";

            var rows = new List<TEntity>();
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var entity = new TEntity();
                for (var i = 0; i < columns.Count; i++)
                {
                    columns[i].Member.Set(entity, reader.IsDBNull(i) ? null : reader.GetValue(i));
                }

                rows.Add(entity);
            }

            return rows;
        }

        public void Dispose()
        {
            if (this.ownsConnection)
            {
                this.Connection.Dispose();
            }
        }

        private static DbConnection CreateConnection(string connectionString)
        {
            // LINQ to SQL itself connects only to SQL Server. Choosing SQLite for any string
            // without an Initial Catalog is this stub's own rule.
            return connectionString.IndexOf("Initial Catalog", StringComparison.OrdinalIgnoreCase) >= 0
                ? new SqlConnection(connectionString)
                : new SqliteConnection(connectionString);
        }

        private static string Quote(string name) => "[" + name.Trim('[', ']') + "]";

        private static (Type Type, Action<object, object> Set) StorageOf(Type entityType, PropertyInfo property, ColumnAttribute column)
        {
            var field = column.Storage == null ? null : entityType.GetField(column.Storage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return (field.FieldType, (entity, value) => field.SetValue(entity, Convert(value, field.FieldType)));
            }

            return (property.PropertyType, (entity, value) => property.SetValue(entity, Convert(value, property.PropertyType)));
        }

        private static object Convert(object value, Type type)
        {
            if (value == null)
            {
                return null;
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }

            if (target == typeof(DateTime) && value is string text)
            {
                return DateTime.Parse(text, Globalization.CultureInfo.InvariantCulture);
            }

            if (target == typeof(Guid))
            {
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            }

            return target.IsEnum ? Enum.ToObject(target, value) : System.Convert.ChangeType(value, target, Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The rows of one mapped table. The rows are read on the first query and kept for the life of the context.
    /// </summary>
    public sealed class Table<TEntity> : IQueryable<TEntity>, IQueryProvider where TEntity : class
    {
        /// <summary>
        /// Rows written to the database after the first read are never seen. LINQ to SQL sends the
        /// query to the database again each time it is enumerated.
        /// </summary>
        private readonly Lazy<IQueryable<TEntity>> rows;

        internal Table(DataContext context)
        {
            this.Context = context;
            this.rows = new Lazy<IQueryable<TEntity>>(() => ((List<TEntity>)typeof(DataContext)
                .GetMethod(nameof(DataContext.Read), BindingFlags.Instance | BindingFlags.NonPublic)
                .MakeGenericMethod(typeof(TEntity))
                .Invoke(context, null)).AsQueryable());
        }

        public DataContext Context { get; }

        public Type ElementType => typeof(TEntity);

        public Expression Expression => Expression.Constant(this);

        public IQueryProvider Provider => this;

        public IEnumerator<TEntity> GetEnumerator() => this.rows.Value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        IQueryable IQueryProvider.CreateQuery(Expression expression) => this.rows.Value.Provider.CreateQuery(this.Bind(expression));

        IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression) => this.rows.Value.Provider.CreateQuery<TElement>(this.Bind(expression));

        object IQueryProvider.Execute(Expression expression) => this.rows.Value.Provider.Execute(this.Bind(expression));

        TResult IQueryProvider.Execute<TResult>(Expression expression) => this.rows.Value.Provider.Execute<TResult>(this.Bind(expression));

        /// <summary>
        /// Puts the rows read in place of the table in a query built on it.
        /// </summary>
        private Expression Bind(Expression expression) => new TableBinder(this, this.rows.Value.Expression).Visit(expression);

        private sealed class TableBinder : ExpressionVisitor
        {
            private readonly object table;
            private readonly Expression rows;

            public TableBinder(object table, Expression rows)
            {
                this.table = table;
                this.rows = rows;
            }

            protected override Expression VisitConstant(ConstantExpression node) => ReferenceEquals(node.Value, this.table) ? this.rows : node;
        }
    }
}
