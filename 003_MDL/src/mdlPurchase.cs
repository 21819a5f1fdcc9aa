/*
 * Carries one purchase order as plain properties: header fields kept as strings (dates and ids
 * included), three totals as doubles, and the order lines in the dtPO DataTable, whose columns are
 * not fixed here.
 */
using System.Data;

namespace MDL
{
    /// <summary>
    /// Purchase order header; lines are carried in dtPO.
    /// </summary>
    public class mdlPurchase
    {
        public string POID { get; set; }
        public string PODate { get; set; }
        public string Status { get; set; }
        public string SupplierID { get; set; }
        public string WarehouseID { get; set; }
        public string RefNo { get; set; }
        public string RefDate { get; set; }
        public string Remarks { get; set; }
        public string AddUser { get; set; }
        public string COA { get; set; }
        public double TotalAmount { get; set; }
        public double TotalTax { get; set; }
        public double TotalDiscount { get; set; }
        public DataTable dtPO { get; set; }
    }
}
