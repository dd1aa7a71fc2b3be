using UnityEngine;

namespace PriviZo.MobileControl
{
    static class RunEnvir
    {
        public const string RegeditPPTPath = @"SOFTWARE\DefaultCompany\3DPPT";
        public const string UserName = "demo.user@mail.example";
        public const string Password = "<PASSWORD>";
        public const string OrgName = "org_esp_app_prod";
        public const string PreProdOrgName = "org_esp_app_preprod";
        /// <summary>
        /// Port is passed to LazyInit. The path fields start empty and are passed to Init and
        /// LazyInit.
        /// </summary>
        public static int Port = 19999;
        public static string ConfigCachePath = "";
        public static string ReceFilePath = "";
    }
}
