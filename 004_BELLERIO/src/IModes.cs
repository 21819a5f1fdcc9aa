/*
 * Declares eight parameterless actions: find, add, post, edit, and first, previous, next, last.
 */
namespace BELLERIO
{
    interface IModes
    {
        void Find();

        void Add();

        void Post();

        void Edit();

        void First();

        void Previous();

        void Next();

        void Last();
    }
}
