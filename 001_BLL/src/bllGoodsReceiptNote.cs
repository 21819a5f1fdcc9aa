/*
 * Forwards goods receipt note work to dalGoodsReceiptNote: saving under an Operation string,
 * loading rows from a POID and GRNType, and searching by GRNID.
 */
using System.Data;
using DAL;
using MDL;

namespace BLL
{
    public static class bllGoodsReceiptNote
    {

        public static bool SaveGRN(mdlGoodsReceiptNote objMdlGoodsReceiptNote, string Operation)
        {
            return dalGoodsReceiptNote.SaveGRN(objMdlGoodsReceiptNote, Operation);
        }

        public static DataSet LoadGRNfromPO(string POID, string GRNType)
        {
            return dalGoodsReceiptNote.LoadGRNfromPO(POID, GRNType);
        }

        public static DataSet SearchGRN(string GRNID)
        {
            return dalGoodsReceiptNote.SearchGRN(GRNID);
        }
    }
}
