/*
 * Declares a public class in the MDL namespace with no members, state or behaviour.
 */
namespace MDL
{
  public   class MdlCommon
    {

      

    }
   


}
