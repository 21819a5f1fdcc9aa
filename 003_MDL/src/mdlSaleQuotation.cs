/*
 * Holds one sale quotation: header, totals, status, audit fields and a DataTable of quoted lines,
 * with no behaviour.
 */
using System;
using System.Data;


namespace MDL
{
   public class mdlSaleQuotation
    {
        public string QuotationID { get; set; }
        public string QuotationDate {get;set;}
        public string RefNo {get;set;}
        public string RefDate {get;set;}
        public string FYear { get; set; }
        public string Customer {get;set;}
        public string POSID { get; set; }
        /// <summary>
        /// Totals are Double and caller-supplied; nothing recomputes them from dtSaleQuotation.
        /// </summary>
        public Double  TotalTax {get;set;} 
        public Double TotalDiscount {get;set;}
        public Double TotalAmount {get;set;}
        public string Status {get;set;}
        public string Remarks {get;set;}
        public string AddUser {get;set;}
        public string AddDate { get; set; }
        /// <summary>
        /// Stores the caller's table reference; null until assigned.
        /// </summary>
        public DataTable dtSaleQuotation { get; set; }

    }
}
