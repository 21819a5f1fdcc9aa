/*
 * Carries one sale return, using the same field names as the invoice holder (InvoiceID, COA,
 * totals) plus a DataTable of returned lines.
 */
using System;
using System.Data;
namespace MDL
{
    public  class mdlSaleReturn
    {
        /// <summary>
        /// The id and date are strings, so nothing here parses or validates them.
        /// </summary>
        public string InvoiceID { get; set; }
        public string InvoiceDate { get; set; }
        public String COA { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        public string POSID { get; set; }
        public string Status { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Totals read 0 until set and are not derived from dtSaleReturn.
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
        /// Holds a reference to the caller's table, null until set.
        /// </summary>
        public DataTable dtSaleReturn { get; set; }
    }
}
