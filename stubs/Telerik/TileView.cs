// Stand-in for the tile view controls, written from the app's calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows
{
    public static class ElementExtensions
    {
        public static T ParentOfType<T>(this UIElement element) where T : UIElement
        {
            for (var parent = element.Parent; parent != null; parent = parent.Parent)
                if (parent is T found) return found;
            return null;
        }

        public static void AddHandler(this UIElement element, RoutedEvent routedEvent, Delegate handler) => element.AddHandler(routedEvent, handler, false);
    }
}

namespace Telerik.Windows.Controls
{
    public class TileViewDragEventArgs : EventArgs { }

    public class RadTileViewItem : ContentControl
    {
        public RadTileView ParentTileView { get; set; }
    }

    // A board of tiles, each a grip bar holding the header over the content.
    public class RadTileView : ItemsControl
    {
        bool gripPressed, tileDragging;

        public RadTileView()
        {
            AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPress), true);
            AddHandler(MouseMoveEvent, new MouseEventHandler(OnMove), true);
            AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnRelease), true);
        }

        public DataTemplate ContentTemplate { get; set; }

        public event EventHandler<TileViewDragEventArgs> TileDragStarted;
        public event EventHandler<TileViewDragEventArgs> TileDragEnded;

        protected override FrameworkElement GetContainerForItemOverride() => new RadTileViewItem { ParentTileView = this };

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) =>
            ((RadTileViewItem)element).Content = new StackPanel
            {
                Children = { new Border { Name = "GripBarElement", Child = ItemTemplate.LoadContent() }, ContentTemplate.LoadContent() }
            };

        // A press on a grip bar takes the mouse for a tile drag.
        void OnPress(object sender, MouseButtonEventArgs e)
        {
            var source = (UIElement)e.OriginalSource;
            gripPressed = (source as Border ?? source.ParentOfType<Border>())?.Name == "GripBarElement" && CaptureMouse();
        }

        /// <summary>
        /// Only raises TileDragStarted on the first move after a press on a grip bar. Telerik's
        /// tile view also moves the dragged tile among its neighbours; this stub never reorders or
        /// moves tiles.
        /// </summary>
        void OnMove(object sender, MouseEventArgs e)
        {
            if (!gripPressed || tileDragging) return;
            tileDragging = true;
            TileDragStarted?.Invoke(this, new TileViewDragEventArgs());
        }

        void OnRelease(object sender, MouseButtonEventArgs e)
        {
            if (tileDragging) TileDragEnded?.Invoke(this, new TileViewDragEventArgs());
            if (gripPressed) ReleaseMouseCapture();
            gripPressed = tileDragging = false;
        }
    }
}
