/*
 * Holds shared string constants: the default action config file path and the name of the bird
 * AssetBundle.
 */
namespace BirdsComponent {
    public class StrDef {





        //默认操作配置文件地址
        public const string PATH_DEFAULT_ACTION = "Config/DefaultAction.ini";

        //设置ab为externalmodel
        public const string AB_EXTERNALMODEL = "birdsabasset";

    }
}
