// Stand-in for BasicOperation (the editor's operation library): the shortcut settings in force.
namespace BasicOperation
{
    public static class ShortcutUtility
    {
        public static ShortcutConfig Config = new ShortcutConfig();
    }
}
