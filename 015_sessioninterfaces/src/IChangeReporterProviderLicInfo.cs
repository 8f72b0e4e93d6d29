/*
 * Read-only product description: several string codes, a name, a numeric database code, a version,
 * an extra untyped value and a script name.
 */
namespace sessioninterfaces
{
    public interface IChangeReporterProviderLicInfo
    {
        string[] ProductCodes { get; }
        string ProductName { get; }
        int DB_productCode { get; }
        string ProductCode { get; }
        int DBversion { get; }
        object ExternalValue { get; }
        string DBScriptName { get; }
    }
}
