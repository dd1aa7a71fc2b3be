using GalroRo;
using PriviZo.ExtendFileData;
using UnityEngine.EventSystems;

namespace EltaTix
{
    // Mouse handling of an attached external file's icon: as any item, and a double click opens the file
    // with its program.
    public class ExternalFileHandler : ItemHandler
    {
        public override void OnPointerUpPrecisely(PointerEventData eventData)
        {
            base.OnPointerUpPrecisely(eventData);
            if (eventData != null && eventData.clickCount == 2)
            {
                ItemExtendFile item = FileManager.Instance.GetItem(gameObject) as ItemExtendFile;
                if (item != null)
                {
                    item.OpenFile();
                }
            }
        }
    }
}
