namespace ValsaRo
{
    /// <summary>
    /// A view that handles the back key (ResponseReturn calls the last registered one).
    /// </summary>
    interface IReturn
    {
        void OnReturn();
    }
}
