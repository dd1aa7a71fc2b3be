using System;
using System.Collections.Generic;
using Autofac;
using ObleRo;

namespace PriviZo.Tests.Document
{
    // Listens to the file adapter as FileManager does. The adapter holds its handlers weakly, so a
    // test keeps this object until it is disposed.
    internal sealed class AdapterEvents : IDisposable
    {
        public readonly IFileAdapter Adapter = DependencyInjection.Container.Resolve<IFileAdapter>();
        public readonly List<FileOpenCompeletedEventArgs> Opened = new List<FileOpenCompeletedEventArgs>();
        public readonly List<PageLoadCompeletedEventArgs> Pages = new List<PageLoadCompeletedEventArgs>();
        public readonly List<ItemLoadCompeletedEventArgs> Items = new List<ItemLoadCompeletedEventArgs>();
        public readonly List<FileSaveCompeletedEventArgs> Saved = new List<FileSaveCompeletedEventArgs>();

        public AdapterEvents()
        {
            Adapter.FileOpenCompeleted += OnOpened;
            Adapter.PageLoadCompeleted += OnPage;
            Adapter.ItemLoadCompeleted += OnItems;
            Adapter.FileSaveCompeleted += OnSaved;
        }

        private void OnOpened(object sender, FileOpenCompeletedEventArgs e) { Opened.Add(e); }
        private void OnPage(object sender, PageLoadCompeletedEventArgs e) { Pages.Add(e); }
        private void OnItems(object sender, ItemLoadCompeletedEventArgs e) { Items.Add(e); }
        private void OnSaved(object sender, FileSaveCompeletedEventArgs e) { Saved.Add(e); }

        public void Dispose()
        {
            Adapter.FileOpenCompeleted -= OnOpened;
            Adapter.PageLoadCompeleted -= OnPage;
            Adapter.ItemLoadCompeleted -= OnItems;
            Adapter.FileSaveCompeleted -= OnSaved;
        }
    }
}
