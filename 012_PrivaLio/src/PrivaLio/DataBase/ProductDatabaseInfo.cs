/*
 * Pairs a product id with a product name.
 */
namespace PrivaLio.Database
{
    public class ProductDatabaseInfo
    {
        /// <summary>
        /// This public field is also read and written by the ProductId property, so both always
        /// hold the same value.
        /// </summary>
        public int productId;
        
        public ProductDatabaseInfo()
        {
            
        }

        public ProductDatabaseInfo(int productId, string productName)
        {
            this.productId = productId;
            this.productName = productName;
        }

        /// <summary>
        /// Starts empty; the two-argument constructor stores whatever name it is given, null
        /// included.
        /// </summary>
        private string productName = string.Empty;
        public string ProductName { get { return productName; } set { productName = value; } }
        public int ProductId { get { return productId; } set { productId = value; } }
    }
}
