namespace EllaVan.AssemblyInfo {
    public static class Information {
        public const string AssemblyCompany = "EllaVan Corporation";
        public const string AssemblyCopyright = "Copyright © 2012 EllaVan Corporation";
    }
}
