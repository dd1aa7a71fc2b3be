using PriviZo.DataProvider.BaseData;

namespace PriviZo.DynamicNumber
{
    public class ItemDynamicNumberData : BaseData
    {
        public DynamicNumberData numberData = new DynamicNumberData();
        public int startPlayType;
        public int endPlayDo;
    }
}
