namespace PriviZo.FlyingText3D
{
    public class TextNumberInfo
    {
        public TextNumberType NumberType = TextNumberType.None;
    }
}
