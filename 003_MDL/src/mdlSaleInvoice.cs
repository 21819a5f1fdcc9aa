/*
 * Carries one sale invoice: header fields, stored totals, audit fields, a DataTable of line rows
 * and an account code in COA.
 */
using System;
using System.Data;


namespace MDL
{
   public  class mdlSaleInvoice
    {
        public string InvoiceID { get; set; }
        public string InvoiceDate { get; set; }
        public string Customer { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        public string POSID { get; set; }
        public string Status { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Each total reads 0 when unset, and nothing here sums the rows to produce it.
        /// </summary>
        public Double TotalTax { get; set; }
        public Double TotalDiscount { get; set; }
        public Double TotalAmount { get; set; }
        public string AddUser { get; set; }
        public string AddDate { get; set; }
        public string ModifyUser { get; set; }
        public string ModifyDate { get; set; }
        public string FYear { get; set; }
        /// <summary>
        /// Holds a reference to the caller's table; it is null until set.
        /// </summary>
        public DataTable dtSaleInvoice { get; set; }
        /// <summary>
        /// A string with no link or check against the other fields.
        /// </summary>
        public String COA { get; set; }
    }
}
