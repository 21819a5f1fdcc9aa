namespace MDL
{
    /// <summary>
    /// One item of the user's menu; items hang under their ParentId.
    /// </summary>
    public class SystemMenu
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string MenuOrder { get; set; }
        public string MenuImage { get; set; }
    }
}
