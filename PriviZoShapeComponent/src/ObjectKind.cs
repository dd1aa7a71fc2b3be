/*
 * Lists kinds of object content: media, image, text, model and background image.
 */
namespace PriviZo.ShapeComponent
{
    public enum ObjectKind
    {
        None,
        Vedio,
        Audio,
        Image,
        Text,
        Model,
        BackImage,
    }
}
