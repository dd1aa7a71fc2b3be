namespace drabeNia.Common
{
    public interface ILocalPathFinder
    {
        string GetAssetPath(string guid);
    }
}
