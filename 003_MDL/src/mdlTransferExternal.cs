/*
 * Holds one transfer document: header ids, a quantity total, audit fields and a DataTable of
 * transfer lines.
 */
using System;
using System.Data;

namespace MDL
{
  public   class mdlTransferExternal
    {
        public string TransferID { get; set; }
        public string TransferDate { get; set; }
        public string SupplierID { get; set; }
        public string SWHID { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        public string Status { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// TotalQty is a Double set by the caller; nothing here sums it from the rows.
        /// </summary>
        public Double TotalQty { get; set; }
        public string AddUser { get; set; }
        public string AddDate { get; set; }
        public string ModifyUser { get; set; }
        public string ModifyDate { get; set; }
        /// <summary>
        /// Stores the caller's table reference, so later edits show through; null until set.
        /// </summary>
        public DataTable dtTransferExternal { get; set; }
    }
}
