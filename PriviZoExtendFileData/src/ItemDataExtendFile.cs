/*
 * Item data that adds a display file name to BaseData.
 */
using PriviZo.DataProvider.BaseData;

namespace PriviZo.ExtendFileData
{
    public class ItemDataExtendFile : BaseData
    {
        public string fileName;

        public ItemDataExtendFile()
        {
        }
    }
}
