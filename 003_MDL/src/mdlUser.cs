namespace MDL
{
    /// <summary>
    /// A user of the application, as the user page saves it.
    /// </summary>
    public class mdlUser
    {
        public string UserID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Country { get; set; }
        public string AddUser { get; set; }
        public int UserCategoryID { get; set; }
        public int DesignationID { get; set; }
    }
}
