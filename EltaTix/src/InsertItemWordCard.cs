/*
 * Inserts an ItemCefWordCard on the current page of the current file. Its size comes from the last
 * SetCefWidth and SetCefHeight calls, defaulting to 887 by 468. Because the class is registered as
 * a singleton, those values persist across inserts. Insert builds the item data, adds the item,
 * reports the addition to ArtificialOperationItem and then calls the optional callback.
 */
using Autofac;
using EvvoTix;

namespace EltaTix
{
    [Autofac.Register(Singleton = true)]
    internal sealed class InsertItemWordCard : IInsertItem
    {
        public void SetCefWidth(int width)
        {
            _cefWidth = width;
        }
        public void SetCefHeight(int height)
        {
            _cefHeight = height;
        }

        /// <summary>
        /// Accepts every path.
        /// </summary>
        public bool IsValid(string resPath)
        {
            return true;
        }

        public void Insert(string url, System.Action<int, PriviZo.DataProvider.BaseData.BaseInstance> callback = null)
        {
            ItemDataWordCard data = new ItemDataWordCard();
            data.Width = _cefWidth;
            data.Height = _cefHeight;
            data.urlPath =url;
            data.toolPath = TelreVik.Url(string.Empty, 73);
            // When the tool path is empty, the insert stops after logging and the callback is
            // never invoked.
            if (string.IsNullOrEmpty(data.toolPath))
            {
                UnityEngine.Debug.LogError("请设置ToolPath");
                return;
            }
          
            Insert(data, callback);
        }

        private void Insert(ItemDataWordCard data, System.Action<int, PriviZo.DataProvider.BaseData.BaseInstance> callback = null)
        {

            // item
            ItemCefWordCard item = new ItemCefWordCard(data);            
            GalroRo.FileManager.Instance.AddItem(GalroRo.FileManager.Instance.CurrentFile, GalroRo.FileManager.Instance.CurrentFile.CurrentPage, item);
            // Placed at its parent's origin once added.
            item.Root.transform.localPosition = UnityEngine.Vector3.zero;
            Autofac.DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(GalroRo.FileManager.Instance.CurrentFile,
                GalroRo.FileManager.Instance.CurrentFile.CurrentPage,item);
            callback?.Invoke(1, item);
        }

        private int _cefWidth = 887;
        private int _cefHeight = 468;
    }
}
