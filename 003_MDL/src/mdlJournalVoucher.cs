/*
 * Carries one voucher's header, its totals and a DataTable of entry rows, with FormMode passed as
 * plain text alongside.
 */
using System;
using System.Data;

namespace MDL
{
   public class mdlJournalVoucher
    {
        public string Username { get; set; }
        public string VoucherID { get; set; }
        public string VoucherDate { get; set; }
        public string VoucherType { get; set; }
        public string Narration { get; set; }
        /// <summary>
        /// TotalDebit and TotalCredit are independent values; nothing in this class compares them
        /// or derives them from the rows.
        /// </summary>
        public Double TotalDebit { get; set; }
        public Double TotalCredit { get; set; }
        public string AddUser { get; set; }
        public DataTable dtJournalVoucher { get; set; }

        public string FormMode { get; set; }


    }
}
