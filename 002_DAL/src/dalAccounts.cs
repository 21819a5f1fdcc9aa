/*
 * Declares an empty internal class with no members or behaviour.
 */
using System.Data.SqlClient;
using MDL;

namespace DAL
{
    class dalAccounts
    {
    }
}
