/*
 * Holds one salesperson's personal and employment details as public auto-properties, with no
 * methods or checks.
 */
using System;

namespace MDL
{
   public class MdlSalesmane
    {
        public int PK_SalemanID { get; set; }
        public string SalemanName { get; set; }
        public string FatherName { get; set; }
        /// <summary>
        /// All dates in this class are strings, so parsing and format are left to the code that
        /// reads them.
        /// </summary>
        public string DateofBirth { get; set; }
        public string NICNo { get; set; }
        public String ContactNo { get; set; }
        public string DateofJoing { get; set; }
        public String DateofLeaving { get; set; }
        public String Email { get; set; }
        public string SupervisorID { get; set; }
        public string Address { get; set; }
        public string BloodGroup { get; set; }
        public string AddUser { get; set; }
        /// <summary>
        /// Like PK_SalemanID this is an int and reads 0 when never set, while the string fields
        /// read null.
        /// </summary>
        public int POSID { get; set; }




    }
}
