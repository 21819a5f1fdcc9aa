/*
 * Carries one purchase return: a DataTable of returned lines, header ids linking to the purchase,
 * supplier and warehouse, totals, and audit fields.
 */
using System;
using System.Data;

namespace MDL
{
   public class mdlPurchaseReturn
    {
        /// <summary>
        /// Null until assigned; later changes to the referenced table show through this property.
        /// </summary>
        public DataTable dtPOReturn { get; set; }
        public string POReturnID { get; set; }
        public string POReturnDate { get; set; }
        public string FYear { get; set; }
        public string POID { get; set; }
        public string PODate { get; set; }
        public string SupplierID { get; set; }
        public string WarehouseID { get; set; }
        public string POSID { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        /// <summary>
        /// Totals are stored as given and are not derived from dtPOReturn here.
        /// </summary>
        public Double TotalAmount { get; set; }
        public Double TotalTax { get; set; }
        public Double TotalDiscount { get; set; }
        public string Remarks { get; set; }
        public string Status { get; set; }
        public string AddUser { get; set; }

        /// <summary>
        /// ModifyUser and ModifyDate are independent strings with no enforced pairing.
        /// </summary>
        public string ModifyUser { get; set; }
        public string ModifyDate { get; set; }
    }
}
