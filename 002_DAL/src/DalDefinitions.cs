/*
 * Declares an empty class DalDefinitions whose constructor does nothing.
 */
namespace DAL
{
    class DalDefinitions
    {
        public DalDefinitions()
        {

        }

    }
}
