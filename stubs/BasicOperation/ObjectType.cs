// Stand-in for BasicOperation (the editor's operation library): whether a handled object is a UI rect or a plain object.
namespace BasicOperation
{
    public enum ObjectType
    {
        NoramlType, UIType
    }
}
