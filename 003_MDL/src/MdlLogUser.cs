/*
 * Holds one user's login details as public read-write auto-properties, with no validation or
 * behaviour.
 */
namespace MDL
{
    public class MdlLogUser
    {
        public string UserId { get; set; }
        public string Description { get; set; }
        public string Sessionid { get; set; }
        public string ComputerName { get; set; }
        public string IpAddress { get; set; }
        /// <summary>
        /// Nothing initialises this, so it reads false until a caller sets it.
        /// </summary>
        public bool LoggedInStatus { get; set; }


    }
}
