/*
 * Names of the session keys set at login and read by other pages.
 */
namespace BELLERIO
{
    public class SessionManager
    {
        public static string UserID = "UserID";
        public static string UserRights = "LogedInUserRights";
        public static string SystemMenu = "SystemMenu";

    }
}
