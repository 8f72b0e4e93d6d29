/*
 * Three working modes for the product: viewing, collecting data, or importing into a database.
 */
namespace sessioninterfaces
{
    public enum ProductWorkingType
    {
        Viewer,
        DataCollecting,
        DBImporting
    }
}
