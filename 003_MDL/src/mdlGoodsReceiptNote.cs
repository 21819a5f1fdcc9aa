/*
 * Carries one goods receipt: a DataTable of line rows plus header fields and totals, all as plain
 * settable properties. The header ties to other records through string ids such as POID and
 * SupplierID.
 */
using System;
using System.Data;

namespace MDL
{
    public class mdlGoodsReceiptNote
    {
     
        /// <summary>
        /// Null until assigned; it stores the caller's table reference, not a snapshot.
        /// </summary>
        public DataTable dtGRN { get; set; }
        public string GRNID { get; set; }
        public string GRNDate { get; set; }

        public string BaseDocDate { get; set; }
        public string FYear { get; set; }
        public string POID { get; set; }
        public string SupplierID { get; set; }
        public string WarehouseID { get; set; }
        public string POSID { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        /// <summary>
        /// Totals are set by the caller, and nothing here recomputes or checks them against dtGRN.
        /// </summary>
        public Double TotalAmount { get; set; }
        public Double TotalTax { get; set; }
        public Double TotalDiscount { get; set; }
        public string Remarks { get; set; }
        public string Status { get; set; }
        public string AddUser { get; set; }
        public string GRNType { get; set; }



    }
}
