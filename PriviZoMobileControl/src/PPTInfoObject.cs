namespace PriviZo.MobileControl
{
    public class PPTInfoObject : BaseParamObject
    {
        public class Size
        {
            public int width { get; set; }
            public int height { get; set; }
        }
        public class Rect
        {
            public int left { get; set; }
            public int top { get; set; }
            public int right { get; set; }
            public int bottom { get; set; }
        }
        public class wndInfo
        {
            public int edit_wnd { get; set; }
            public int play_wnd { get; set; }
        }
        public string ppt_name { get; set; }
        public int slide_count { get; set; }
        public Size slide_edit_size { get; set; }
        public Rect slide_show_rect { get; set; }
        public wndInfo window { get; set; }
        /// <summary>
        /// Defaults to true, so a new object asks for a thumbnail update unless the caller clears
        /// it. This is also the value when the JSON omits the key.
        /// </summary>
        public bool isUpdateThumb { get; set; } = true;
    }
}
