/*
 * Declares an empty internal class, bllReports, with no members.
 */
using DAL;

namespace BLL
{
    class bllReports
    {
    }
}
