namespace PrivaLio
{
    /// <summary>
    /// Names of the registry keys and values the installer sets up for a product's profiles:
    /// HKLM\SOFTWARE\EllaVan\&lt;product&gt;\&lt;profile&gt;, its "Monitor Settings" subkey and the
    /// database import values.
    /// </summary>
    public static class InstallSettings
    {
        public const string ProductsRegistryKey = @"SOFTWARE\EllaVan\";
        public const string SeparatorRegistryKey = @"\";
        public const string MonitorSettingsRegistryKey = @"\Monitor Settings";
        public const string HeaderDatabase = "EllaVan";
        public const string BulkCopyTimeout = "BulkCopyTimeout";
        public const string DBImportBacthSize = "DBImportBatchSize";
        public const string DBImportDeadLockErrorCount = "DBImportDeadLockErrorCount";
        public const string DeleteOldRecs = "DeleteOldRecs";
        public const string StoreRecDays = "StoreRecDays";
        public const string StoreRecBlockSize = "StoreRecBlockSize";
    }
}
