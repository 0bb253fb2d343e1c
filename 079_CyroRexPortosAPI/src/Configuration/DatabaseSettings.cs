/*
 * Holds the database connection string bound from the Database section.
 */
namespace CyroRex.Portos.API.Configuration
{
    public class DatabaseSettings
    {
        public string ConnectionString { get; set; }
    }
}
