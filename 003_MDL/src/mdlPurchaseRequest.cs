/*
 * Holds one purchase request: header fields, audit pairs for add, modify and post, and a DataTable
 * of requested lines. It has no totals, only references and text.
 */
using System.Data;

namespace MDL
{
   public class mdlPurchaseRequest
    {
        public string PRID { get; set; }
        public string Status { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        /// <summary>
        /// Every date here is a string, so nothing checks order or format.
        /// </summary>
        public string PRDate { get; set; }
        public string FYear { get; set; }
        public string SupplierID { get; set; }
        public string WarehouseID { get; set; }

        public string CountryID { get; set; }
        public string Remarks { get; set; }
        public string AddUser { get; set; }
        public string AddDate { get; set; }
        public string ModifyUser { get; set; }
        public string ModifyDate { get; set; }
        /// <summary>
        /// PostUser and PostDate are separate strings, and nothing requires one to be set with the
        /// other.
        /// </summary>
        public string PostUser { get; set; }
        public string PostDate { get; set; }
        /// <summary>
        /// Stores a reference to the caller's table; null until set.
        /// </summary>
        public DataTable dtPR { get; set; }


    }
}
