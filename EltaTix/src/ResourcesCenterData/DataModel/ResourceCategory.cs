/*
 * Top-level resource groups with explicit values, where None is -1 rather than zero.
 */
namespace EltaTix.ResourcesCenterData.DataModel
{
    /// <summary>
    /// 资源大类
    /// </summary>
    public enum ResourceCategory
    {
        None = -1,
        Course = 0,
        ThreeD = 1,
        SubjectTool = 2,
        MultiMedia = 3,
        BaseExercises = 4,
        ColorfulExercises = 5,
    }
}
