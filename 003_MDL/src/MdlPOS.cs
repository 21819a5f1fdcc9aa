namespace MDL
{
    /// <summary>
    /// A point of sale; its warehouse is the one sales draw stock from.
    /// </summary>
    public class MdlPOS
    {
        public int PK_POSID { get; set; }
        public string POSName { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string AddUser { get; set; }
        public int SalemanID { get; set; }
        public int WHID { get; set; }
    }
}
