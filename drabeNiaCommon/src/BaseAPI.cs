/*
 * An empty class implementing IBaseAPI, with only a parameterless constructor.
 */
namespace drabeNia.Common
{
    public class BaseAPI : IBaseAPI
    {
        public BaseAPI ()
        {
                
        }
    }

}
