/*
 * Holds one warehouse's name, place and person in charge as settable properties, with no
 * behaviour.
 */
namespace MDL
{
   public class MdlWareHouse
    {
        /// <summary>
        /// An int key that reads 0 when unset.
        /// </summary>
        public int PkWhid { get; set; }
        public string WhName { get; set; }
        public string WHCity { get; set; }
        public string WhLocation { get; set; }
        public string WhCountry { get; set; }
        public string WHIncharge { get; set; }

        public string AddUser { get; set; }



    }
}
