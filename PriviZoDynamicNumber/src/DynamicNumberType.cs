namespace PriviZo.DynamicNumber
{
    public enum DynamicNumberType
    {
        Unknow,
        Clock,
        GrowthClock,
        Dislocation,
        SKY_RUNNING
    }
}
