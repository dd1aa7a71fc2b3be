namespace ValsaRo
{
    /// <summary>
    /// A part of the mobile editor that AppManager starts with the temp folder and releases on
    /// exit.
    /// </summary>
    interface IComponent
    {
        string ComponentName { get; }

        void Init(string tempDirctory);

        void Release();
    }
}
