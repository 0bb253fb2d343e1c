namespace WellaLio.StorageManagement.Migrations.Domain
{
    ///<summary>
    ///Represents migration execution status
    ///</summary>
    public enum MigrationResultStatus
    {
        //Database is up-to-date
        UpToDate,

        //Database has been migrated
        Migrated,

        //Database failed to migrate
        Failed
    }
}
