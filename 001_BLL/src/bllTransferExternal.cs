using System.Data;
using DAL;
using MDL;

namespace BLL
{
    /// <summary>
    /// Business Logic Layer for Transfer External
    /// </summary>
    public class bllTransferExternal
    {
        /// <summary>
        /// Pads only the third table (index 2) with a blank row so its grid renders; the data set
        /// needs at least three tables.
        /// </summary>
        public static DataSet LoadTransferExternal()
        {
            DataSet ds = dalTransferExternal.LoadTransferExternal();
            if (ds.Tables[2].Rows.Count > 0)
                return ds;
            ds.Tables[2].Rows.Add(ds.Tables[2].NewRow());
            return ds;
        }
        /// <summary>
        /// Loads Inventory Transfer Products With in Grid
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="WHID"></param>
        /// <returns></returns>
        public static DataSet LoadInventoryTransferProducts(string productID,string WHID)
        {
            return  dalTransferExternal.LoadInventoryTransferProducts(productID, WHID);
        }

        /// <summary>
        /// A transfer with no detail rows returns false without calling the data layer.
        /// </summary>
        public static bool SaveTransferExternal(mdlTransferExternal objmdlTransferExternal, string Operation)
        {
            if (objmdlTransferExternal.dtTransferExternal.Rows.Count >= 1)
            {
                // A new transfer ("SaveMaster") gets the next free TransferID at save time, not the
                // one previewed when the form was opened; an update keeps the ID on the model.
                if (Operation == "SaveMaster")
                {
                    objmdlTransferExternal.TransferID = BllCommon.GetMaxId("M_TransferExternal","TransferID");

                }
                
                return dalTransferExternal.SaveTransferExternal(objmdlTransferExternal, Operation);
            }
            return false;   
        }

        public static DataSet SearchTransferExternal(string TransferID)
        {
            
           return dalTransferExternal.SearchTransferExternal(TransferID);
        }

        public static DataTable LoadWH()
        {
           return dalTransferExternal.LoadWH();
        }

        public static DataSet SearchTransfer(string ID)
        {
            return dalTransferExternal.SearchTransfer(ID);
        }

        /// <summary>
        /// Balance is returned as a string for a single product, batch and warehouse combination.
        /// </summary>
        public static string LoadBalance(string productID, string batchNo, string whid)
        {
            return  dalTransferExternal.LoadBalance(productID, batchNo, whid);
        }

        /// <summary>
        /// The reference number is produced per warehouse by the data layer.
        /// </summary>
        public static string LoadRefNo(string WHID)
        {
            return  dalTransferExternal.LoadRefNo(WHID);
        }

       
    }
}
