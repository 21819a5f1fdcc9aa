/*
 * Declares a class with no members and no access modifier, so it is internal to its assembly.
 */
namespace MDL
{
    class mdlAccounts
    {
    }
}
