/*
 * Wraps one string so it can sit as an object in a dictionary and be read back through ToString.
 */
namespace SylaTec
{
    public class ItemCopySmoothKey
    {
        public string ItemCopySmoothValue;

        public ItemCopySmoothKey()
        {
        }

        public ItemCopySmoothKey(string key)
        {
            ItemCopySmoothValue = key;
        }

        public override string ToString()
        {
            return ItemCopySmoothValue;
        }
    }
}
