namespace EltaTix.ResReplacer
{
    /// <summary>
    /// Runs the factory's executer for the target; a target the factory has none for does nothing.
    /// </summary>
    public class ItemResReplacer
    {
        public IResReplacerFactory ResReplacerFactory { get; set; }

        public void Execute(ResReplacerTarget target)
        {
            IReplaceResExecuter executer = ResReplacerFactory?.GetExecuter(target);
            executer?.Execute();
        }
    }
}
