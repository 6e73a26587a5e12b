/*
 * Names the two database maintenance operations, backup and restore.
 */
namespace SelreRen
{
    public enum SQLDatabaseEnum { Backup, Restore };
}
