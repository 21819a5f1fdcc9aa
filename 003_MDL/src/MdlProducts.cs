/*
 * Carries one product's master data and stock settings as settable auto-properties with no logic
 * of its own. A caller fills it in and reads it back, and the DataTable property lets per-row
 * balance data travel with the product.
 */
using System;
using System.Data;

namespace MDL
{
   public class MdlProducts
    {
        public string PkProductId { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Prices and percentages are Double, so decimal values such as 0.1 are stored
        /// approximately, and no range is enforced.
        /// </summary>
        public Double UnitPrice { get; set; }
        public Double TaxPer { get; set; }
        public string Brand { get; set; }
        public int FkSupplier { get; set; }
        public int FkWhLocation { get; set; }
        public string AddUser { get; set; }

   
        public String BatchNo { get; set; }
        public Double PurchaseRate { get; set; }
        public Double PurchaseDiscountPer { get; set; }
        public String UOMPurchase { get; set; }
        public String UOMSale { get; set; }
        /// <summary>
        /// Nothing keeps MinLimit at or below MaxLimit, and both read 0 when unset.
        /// </summary>
        public int MaxLimit { get; set; }
        public int MinLimit { get; set; }
        /// <summary>
        /// Warranty dates are plain strings, so any format, or null, is accepted unchecked.
        /// </summary>
        public string WarrantyStart { get; set; }
        public string WarrantyEnd { get; set; }
        public Double ProductOpening { get; set; }
        /// <summary>
        /// Stores a reference to the caller's table, so later edits to that table show through this
        /// property; it is null until set.
        /// </summary>
        public DataTable dtProductBalance { get; set; }


        

    }
   
    
}
