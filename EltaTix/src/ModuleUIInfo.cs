/*
 * Holds an optional set of tag strings; Tags stays null until assigned.
 */
namespace EltaTix
{
    public class ModuleUIInfo
    {
        public string[] Tags = null;
    }
}
