/*
 * Carries one delivery document: header fields, stored totals, and a DataTable holding its line
 * rows. A caller sets the header and the table together and passes the object on as one unit.
 */
using System;
using System.Data;
namespace MDL
{
    public class mdlDeliveryChallan
    {
        public string DeliveryID { get; set; }
        public string DeliveryDate { get; set; }
        public string Customer { get; set; }

        public string SupplierID { get; set; }
        public string WarehouseID { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        public string POSID { get; set; }
        public string Status { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// The totals are stored values only; nothing here sums them from dtDeliveryChallan, so
        /// they can differ from its rows.
        /// </summary>
        public Double TotalTax { get; set; }
        public Double TotalDiscount { get; set; }
        public Double TotalAmount { get; set; }
        public string AddUser { get; set; }
        /// <summary>
        /// Audit and document dates are strings with no format check.
        /// </summary>
        public string AddDate { get; set; }
        public string ModifyUser { get; set; }
        public string ModifyDate { get; set; }
        public string FYear { get; set; }
        /// <summary>
        /// Holds a reference to the caller's table, so later changes to it are visible here; it is
        /// null until set.
        /// </summary>
        public DataTable dtDeliveryChallan { get; set; }
    }
}
