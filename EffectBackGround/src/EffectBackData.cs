namespace EffectBackGround
{
    /// <summary>
    /// One text background style of the config: its name names the background's object
    /// ("Textback_" + name) under the text.
    /// </summary>
    public class EffectBackData : PriviZo.FlyingText3D.TextBackImageData
    {
        public string name;
    }
}
