/*
 * Carries one supplier's identity, contact, banking and contract details as plain read-write
 * properties. Nothing here validates or links the values, so any consistency between them is up to
 * the caller.
 */
using System;

namespace MDL
{
   public class MdlSuppliers
    {
        /// <summary>
        /// The only numeric field; it reads 0 until assigned.
        /// </summary>
        public int PK_SupplierID { get; set; }
        public string SupplierName { get; set; }
        public String Description { get; set; }
        public string SupplierRegistrationNo { get; set; }
        public string ContactPerson { get; set; }
        public string SupplierType { get; set; }
        /// <summary>
        /// Being a string, the number keeps leading zeros, spaces and symbols exactly as entered.
        /// </summary>
        public string ContactNo { get; set; }
        public string SupplierAC { get; set; }
        public string SupplierBank { get; set; }
        /// <summary>
        /// Contract dates are strings, so nothing checks that ContractExpiry falls after
        /// ContractDate.
        /// </summary>
        public string ContractDate { get; set; }
        public string ContractExpiry { get; set; }
        public string PaymentMode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Address { get; set; }
        public string AddUser { get; set; }
       


    }
}
