namespace DORDANOR.forms.backup
{
    /// <summary>
    /// The window that holds the backup manager, for the parts that make a backup before they
    /// change learning data (updates, course database upgrades).
    /// </summary>
    public interface IBackupHost
    {
        BackupManager BackupMgr { get; }
    }
}
