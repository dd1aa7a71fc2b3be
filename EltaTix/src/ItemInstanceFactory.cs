/*
 * Maps an item's data object to the matching runtime item by testing its runtime type in a fixed
 * order and constructing the corresponding instance. Model data is also changed before
 * construction: its total count and loading state are set from the arguments. Data of any type not
 * listed yields null, so callers must handle a null result.
 */
using _3DPPT_IMAGE;
using PriviZo.DataProvider.BaseData;
using PriviZo.DynamicNumber;
using PriviZo.ExtendFileData;
using PriviZo.Form;
using PriviZo.MediaComponent;
using PriviZo.Model;
using PriviZo.ShapeComponent;
using PriviZo.ThreeDChart;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.WordCloud;

namespace EltaTix
{
    class ItemInstanceFactory
    {
        /// <summary>
        /// itemCount and modelProcess only affect ItemDataModel; other branches ignore them. The
        /// first matching test wins, so if one data type derives from another listed type, the
        /// order here decides which item is built.
        /// </summary>
        public static BaseInstance CreateItemInstanceByItemData(BaseData itemData, int itemCount = 1, bool modelProcess = true)
        {
            BaseInstance item = null;


            if (itemData is ItemDataText)
            {
                item = new ItemText(itemData as ItemDataText);
            }
            else if (itemData is ItemDataMath)
            {
                item = new ItemMathComp(itemData as ItemDataMath);
            }
            else if (itemData is ItemDataImage)
            {
                item = new ItemImageComp(itemData as ItemDataImage);
            }
            else if (itemData is ItemDataPhotoWall)
            {
                // PhotoWallComp is built without constructor arguments, so both the base Data and
                // its typed field are set by hand.
                item = new PhotoWallComp();
                item.Data = itemData;
                (item as PhotoWallComp).itemDataPhotoWall = itemData as ItemDataPhotoWall;
            }
            else if (itemData is ItemDataModel)
            {
                ItemDataModel data = itemData as ItemDataModel;
                // Writes into the caller's data object itself; itemCount 3 with modelProcess false
                // leaves nTotalNum 3 and state NoProcess on that object.
                data.nTotalNum = itemCount;
                if (modelProcess)
                {
                    data.modelProgres = ItemDataModel.ModelProgres.Loading;
                }
                else
                {
                    data.modelProgres = ItemDataModel.ModelProgres.NoProcess;
                }
                item = new ItemModel(data);
                // Data is assigned again after construction, to the same object passed in.
                item.Data = data;
            }
            else if (itemData is ItemDataVideo)
            {
                item = new ItemVideo(itemData as ItemDataVideo);
            }
            else if (itemData is ItemDataAudio)
            {
                item = new ItemAudio(itemData as ItemDataAudio);
            }
            else if (itemData is ItemDataChart)
            {
                item = new ItemChart(itemData as ItemDataChart);
            }
            else if (itemData is ItemDataShape2D)
            {
                item = new ItemShape2D(itemData as ItemDataShape2D);
            }
            else if (itemData is ItemDataForm)
            {
                item = new ItemFormComp(itemData as ItemDataForm);
            }
            else if (itemData is ItemDataWordCloud)
            {
                item = new ItemWordCloud(itemData as ItemDataWordCloud);
            }
            else if (itemData is ItemDataExtendFile)
            {
                item = new ItemExtendFile(itemData as ItemDataExtendFile);
            }
            else if (itemData is ItemDynamicNumberData)
            {
                item = new ItemDynamicNumber(itemData as ItemDynamicNumberData);
            }


            // Null when itemData is null or of no listed type.
            return item;
        }
    }
}
