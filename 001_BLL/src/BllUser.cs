/*
 * Forwards user accounts, login checks, login logging, user categories, rights and menus to
 * DalUser. Only LoadUserRightsData changes data on the way, by making sure table 1 of the rights
 * set has a row. LoginUser returns DalUser's bool; logging a login is a separate LogUser call.
 */
using System.Collections.Generic;
using MDL;
using DAL;
using System.Data;

namespace BLL
{
    public class BllUser
    {
        public static bool AddUser(mdlUser objMdlUser, bool isSave)
        {
            return DalUser.AddUser(objMdlUser, isSave);
        }
        public static object DeleteUser(string p)
        {
            return DalUser.DeleteUser(p);
        }
        public static void LogUser(MdlLogUser mdlLogUser)
        {
            DalUser.LogUser(mdlLogUser);
        }
        public static bool LoginUser(string userName, string password)
        {
            return DalUser.LoginUser(userName, password);
        }
        public static DataTable LoadGridData()
        {
            return DalUser.LoadGridData();
        }
        public static DataSet LoadUserDetails()
        {
            return DalUser.LoadUserDetails();
        }
        public static DataSet LoadUserRightsData(string UserID)
        {
            DataSet ds = DalUser.LoadUserRightsData(UserID);
            // If table 1 is empty, one blank row is added, so 0 rows become 1, while a set with 5
            // rows is returned as loaded. The set must hold at least two tables.
            if (ds.Tables[1].Rows.Count > 0)
                return ds;
            ds.Tables[1].Rows.Add(ds.Tables[1].NewRow());
            return ds;
        }
        public static DataTable LoadRights(string v)
        {
            return DalUser.LoadRights(v);
        }
        public static bool AddUserCategory(string ID, string Category, bool isSave)
        {
            return DalUser.AddUserCategory(ID, Category, isSave);
        }

        /// <summary>
        /// Returns the menu entries as SystemMenu objects, not as a DataTable.
        /// </summary>
        public static IEnumerable<SystemMenu> LoadSystemMenu(string userID)
        {
            return DalUser.LoadSystemMenu(userID);
        }


        public static object DeleteCategory(string p)
        {
            return DalUser.DeleteCategory(p);
        }

        /// <summary>
        /// Hands the edited rights table for UserID to DalUser, with AddUser passed as given.
        /// </summary>
        public static bool SaveUserRights(DataTable dataTable, string UserID,string AddUser)
        {
            return DalUser.SaveUserRights(dataTable,UserID,AddUser);
        }
    }
}
