namespace PrivaLio
{
    /// <summary>
    /// Registry key and value names of a product's settings (HKLM\SOFTWARE\EllaVan\product\profile)
    /// as the installer writes them; the database name that is shrunk.
    /// </summary>
    public static class InstallSettings
    {
        public const string ProductsRegistryKey = @"SOFTWARE\EllaVan\";
        public const string SeparatorRegistryKey = @"\";
        public const string MonitorSettingsRegistryKey = @"\MonitorSettings";
        public const string HeaderDatabase = "HeaderDatabase";
        public const string BulkCopyTimeout = "BulkCopyTimeout";
        public const string DBImportBacthSize = "DBImportBatchSize";
        public const string DBImportDeadLockErrorCount = "DBImportDeadLockErrorCount";
        public const string DeleteOldRecs = "DeleteOldRecs";
        public const string StoreRecDays = "StoreRecDays";
        public const string StoreRecBlockSize = "StoreRecBlockSize";
    }
}
