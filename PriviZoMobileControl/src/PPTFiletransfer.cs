namespace PriviZo.MobileControl
{
    /// <summary>
    /// The nested classes serialize as JSON objects under response_menu_pos and
    /// response_send_current_file, so renaming a property changes the key.
    /// </summary>
    public class PPTFiletransfer : BaseParamObject
    {
        public class ResponseMenuPos
        {
            public string QR_code_path { get; set; }
            public float show_x { get; set; }
            public float show_y { get; set; }
            public string value { get; set; }
        }
        public class ResponseSendCurrentFile
        {
            public string name { get; set; }
        }

        public ResponseMenuPos response_menu_pos { get; set; }

        public ResponseSendCurrentFile response_send_current_file { get; set; }
    }
}
