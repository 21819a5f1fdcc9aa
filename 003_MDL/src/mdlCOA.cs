/*
 * Carries one account entry's identity, level links, opening balance and audit text as plain
 * properties, with no logic.
 */
namespace MDL
{
    public class mdlCOA
    {
        /// <summary>
        /// Username and AddUser are separate strings, and nothing here keeps them equal.
        /// </summary>
        public string Username { get; set; }
        public string PK_COAID { get; set; }
        public string COAName { get; set; }
        public string COALevel { get; set; }
        /// <summary>
        /// The four level links are ints that read 0 when unset, while PK_COAID and COALevel are
        /// strings.
        /// </summary>
        public int Category { get; set; }
        public int SubCategory { get; set; }
        public int ThirdLevelCOA { get; set; }
        public int FourthLevelCOA { get; set; }
        public string CreditDebit { get; set; }
        /// <summary>
        /// Double, so fractional amounts are stored approximately.
        /// </summary>
        public double COAOpening { get; set; }
        public string SupplierID { get; set; }
        
        public string AddUser { get; set; }
        public string Remarks { get; set; }
        public string Operation { get; set; }
    }
}
