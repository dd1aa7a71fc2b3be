namespace PriviZo.DynamicNumber
{
    public class DynamicNumberItemBaseJson
    {
        public DynamicNumberType numberType;
    }
}
