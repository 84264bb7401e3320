// What Silverlight's markup compiler writes for App.xaml and MainPage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace ListBoxToTileView
{
    public partial class App
    {
        private void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/ListBoxToTileView;component/App.xaml", UriKind.Relative));
        }
    }

    public partial class MainPage
    {
        internal Grid LayoutRoot;
        internal RadTileView firstTileView;
        internal RadTileView secondTileView;

        /// <summary>
        /// Loads MainPage.xaml into this page and then looks up the three named elements. Each
        /// field stays null until this runs, so code that uses them must come after it.
        /// </summary>
        private void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/ListBoxToTileView;component/MainPage.xaml", UriKind.Relative));
            this.LayoutRoot = (Grid)this.FindName("LayoutRoot");
            this.firstTileView = (RadTileView)this.FindName("firstTileView");
            this.secondTileView = (RadTileView)this.FindName("secondTileView");
        }
    }
}
