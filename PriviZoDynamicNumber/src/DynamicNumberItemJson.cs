namespace PriviZo.DynamicNumber
{
    public class DynamicNumberItemJson : DynamicNumberItemBaseJson
    {
        public DynamicNumberData data = new DynamicNumberData();
        public int startPlayType;
        public int endPlayDo;
    }
}
