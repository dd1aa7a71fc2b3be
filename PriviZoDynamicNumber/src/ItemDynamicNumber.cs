using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace PriviZo.DynamicNumber
{
    /// <summary>
    /// Page item of an animated number: its Root carries the DynamicNumber of the data's type.
    /// </summary>
    public class ItemDynamicNumber : BaseInstance
    {
        public ItemDynamicNumber(ItemDynamicNumberData data)
        {
            Data = data;
        }

        public ItemDynamicNumberData ItemData
        {
            get { return Data as ItemDynamicNumberData; }
        }

        public DynamicNumber Number { get; private set; }

        public override void SyncData()
        {
            base.SyncData();
            SyncPlace();
        }

        public override void Create(GameObject parent)
        {
            Root = new GameObject("ItemDynamicNumber");
            base.Create(parent);
            Root.transform.localPosition = Data.LocalPosition;
            Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
            Root.transform.localScale = Data.LocalScale;
            SetItemData(ItemData);
        }

        /// <summary>
        /// Applies the data: a number of another type replaces the component, then the start value is shown.
        /// </summary>
        public void SetItemData(ItemDynamicNumberData data)
        {
            Data = data;
            if (Root == null)
            {
                return;
            }
            if (Number != null && Number.numberType != data.numberData.type)
            {
                Number.Stop();
                Number.DestroyDNChild();
                Object.Destroy(Number);
                Number = null;
            }
            if (Number == null)
            {
                switch (data.numberData.type)
                {
                    case DynamicNumberType.Clock:
                        Number = Root.AddComponent<ClockDynamicNumber>();
                        break;
                    case DynamicNumberType.GrowthClock:
                        Number = Root.AddComponent<GrowthClockDynamicNumber>();
                        break;
                    default:
                        Number = Root.AddComponent<DislocationDynamicNumber>();
                        break;
                }
            }
            Number.SetData(data.numberData);
            Number.ShowStartText();
        }
    }
}
