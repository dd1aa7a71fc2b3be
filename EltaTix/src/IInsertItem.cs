namespace EltaTix
{
    using System;
    using PriviZo.DataProvider.BaseData;

    /// <summary>
    /// An inserter of one kind of element from a file.
    /// </summary>
    internal interface IInsertItem
    {
        /// <summary>
        /// Whether the file can be inserted as this kind of element.
        /// </summary>
        bool IsValid(string resPath);

        /// <summary>
        /// Inserts the file on the current page; the callback gets the count and the item.
        /// </summary>
        void Insert(string resPath, Action<int, BaseInstance> callback = null);
    }
}
