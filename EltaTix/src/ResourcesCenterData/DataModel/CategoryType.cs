/*
 * Lists resource kinds for categorising. The values are implicit, numbered from zero in
 * declaration order.
 */
namespace EltaTix.ResourcesCenterData.DataModel
{
    /// <summary>
    /// 资源分类类型
    /// </summary>
    public enum CategoryType
    {
        Image,
        Video,
        Volume,
        Flash,
        /// <summary>
        /// Starts with an underscore because a C# identifier cannot begin with a digit.
        /// </summary>
        _3DResource,
        VRResource,
        SubVRResource,
        Documents,
        Cover,
        Courseware,
        SubCourseware,
        VRCourseware,
        Question,
        InterestQuestion,
        KnowledgeEx,
        FigureCard,
        NewWordCard,
        VocabularyCard,
        ExperimentObject,
        ReadingObject,
        LessonPlan,
        Knowledge,
        EBook,
        Exam,
    }
}
