/*
 * Holds one transfer document: header text, a quantity total, audit fields and a DataTable of
 * lines.
 */
using System.Data;

namespace MDL
{
 public class mdlTransferInternal
    {
        public string TransferID { get; set; }
        public string TransferDate { get; set; }
        public string SupplierID { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        public string Status { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// A float holds about seven significant digits, and assigning a double to it needs an
        /// explicit cast.
        /// </summary>
        public float TotalQty { get; set; }
        public string AddUser { get; set; }
        public string AddDate { get; set; }
        public string ModifyUser { get; set; }
        public string ModifyDate { get; set; }
        /// <summary>
        /// Stores the caller's table reference; null until assigned.
        /// </summary>
        public DataTable dtTransferInternal { get; set; }
    }
}
