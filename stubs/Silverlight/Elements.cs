// Stand-in for the Silverlight runtime: elements, layout, hit test and routed mouse events.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public record struct Point(double X, double Y);

    public record struct Rect(double X, double Y, double Width, double Height)
    {
        /// <summary>
        /// The right and bottom edges are left out, so 800,0 is not inside a rectangle at 0,0 that
        /// is 800 wide. Silverlight's Rect.Contains counts points on any edge as inside.
        /// </summary>
        public bool Contains(Point point) => point.X >= X && point.X < X + Width && point.Y >= Y && point.Y < Y + Height;
    }

    public sealed class RoutedEvent { }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
        public bool Handled { get; set; }
    }

    public class DependencyObject { }

    public class UIElement : DependencyObject
    {
        public static readonly RoutedEvent MouseLeftButtonDownEvent = new(), MouseLeftButtonUpEvent = new(), MouseMoveEvent = new();
        internal static UIElement Captured;
        readonly List<(RoutedEvent Event, Delegate Handler, bool HandledEventsToo)> handlers = new();
        internal Rect Bounds;
        internal int GridColumn;

        public UIElement Parent { get; private set; }

        public event MouseEventHandler MouseMove
        {
            add => AddHandler(MouseMoveEvent, value, false);
            remove => handlers.RemoveAll(h => h.Handler.Equals(value));
        }

        public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo) => handlers.Add((routedEvent, handler, handledEventsToo));

        // Runs the handlers of this element, then of each parent up to the root.
        public void RaiseEvent(RoutedEvent routedEvent, RoutedEventArgs e)
        {
            for (var element = this; element != null; element = element.Parent)
                foreach (var h in element.handlers.Where(h => h.Event == routedEvent).ToList())
                    if (!e.Handled || h.HandledEventsToo)
                        h.Handler.DynamicInvoke(element, e);
        }

        /// <summary>
        /// Always takes the capture and returns true, even if another element holds it.
        /// Silverlight's CaptureMouse can fail and return false, for example when the left button
        /// is not down.
        /// </summary>
        public bool CaptureMouse()
        {
            Captured = this;
            return true;
        }

        public void ReleaseMouseCapture()
        {
            if (Captured == this) Captured = null;
        }

        internal T Adopt<T>(T child) where T : UIElement
        {
            if (child != null) child.Parent = this;
            return child;
        }

        internal virtual IEnumerable<UIElement> VisualChildren => [];

        internal void Arrange(Rect rect)
        {
            Bounds = rect;
            ArrangeOverride(rect);
        }

        internal virtual void ArrangeOverride(Rect rect)
        {
            foreach (var child in VisualChildren) child.Arrange(rect);
        }
    }

    public class FrameworkElement : UIElement
    {
        object dataContext;

        public string Name { get; set; }
        public ResourceDictionary Resources { get; } = new();

        public object DataContext
        {
            get => dataContext ?? (Parent as FrameworkElement)?.DataContext;
            set => dataContext = value;
        }

        public object FindName(string name) => VisualTreeHelper.Walk(this).OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name);
    }
}

namespace System.Windows.Controls
{
    public class UIElementCollection(UIElement owner) : Collection<UIElement>
    {
        protected override void InsertItem(int index, UIElement item) => base.InsertItem(index, owner.Adopt(item));
    }

    public class ContentControl : FrameworkElement
    {
        object content;
        DataTemplate contentTemplate;
        UIElement child;

        public object Content { get => content; set { content = value; child = null; } }
        public DataTemplate ContentTemplate { get => contentTemplate; set { contentTemplate = value; child = null; } }

        internal override IEnumerable<UIElement> VisualChildren => (child ??= Adopt(content as UIElement ?? Template())) == null ? [] : [child];

        // Content that is not an element is shown through the template, as its data context.
        FrameworkElement Template()
        {
            var element = contentTemplate?.LoadContent();
            if (element != null) element.DataContext = content;
            return element;
        }
    }

    public class UserControl : ContentControl { }

    public class Border : ContentControl
    {
        public UIElement Child { get => Content as UIElement; set => Content = value; }
    }

    public class TextBlock : FrameworkElement
    {
        string text;
        internal Data.Binding TextBinding;

        public string Text
        {
            get => TextBinding == null ? text : DataContext?.GetType().GetProperty(TextBinding.Path)?.GetValue(DataContext)?.ToString();
            set => text = value;
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() => Children = new UIElementCollection(this);

        public UIElementCollection Children { get; }
        public string Background { get; set; }

        internal override IEnumerable<UIElement> VisualChildren => Children;
    }

    public class StackPanel : Panel
    {
        /// <summary>
        /// Gives every child an equal share of the height and ignores the children's own sizes,
        /// where Silverlight's StackPanel stacks each child at its desired height. For example,
        /// three children in 0,0 400x120 get height 40 each, at Y 0, 40 and 80.
        /// </summary>
        internal override void ArrangeOverride(Rect rect)
        {
            for (int i = 0; i < Children.Count; i++)
                Children[i].Arrange(rect with { Y = rect.Y + i * rect.Height / Children.Count, Height = rect.Height / Children.Count });
        }
    }

    public class ColumnDefinition { }

    public class Grid : Panel
    {
        public List<ColumnDefinition> ColumnDefinitions { get; } = new();

        public static void SetColumn(UIElement element, int value) => element.GridColumn = value;

        internal override void ArrangeOverride(Rect rect)
        {
            var width = rect.Width / Math.Max(1, ColumnDefinitions.Count);
            foreach (var child in Children) child.Arrange(rect with { X = rect.X + child.GridColumn * width, Width = width });
        }
    }

    // Makes a container for each item of ItemsSource, again whenever the collection changes.
    public class ItemsControl : FrameworkElement
    {
        readonly StackPanel panel = new();
        Collections.IEnumerable itemsSource;

        public ItemsControl() => Adopt(panel);

        public DataTemplate ItemTemplate { get; set; }
        public Style ItemContainerStyle { get; set; }
        public ItemContainerGenerator ItemContainerGenerator { get; } = new();

        public Collections.IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                if (value is Collections.Specialized.INotifyCollectionChanged changing) changing.CollectionChanged += (s, e) => Generate();
                Generate();
            }
        }

        /// <summary>
        /// Rebuilds every container on each collection change. Silverlight's ItemsControl adds or
        /// removes only the containers of the items that changed.
        /// </summary>
        void Generate()
        {
            panel.Children.Clear();
            foreach (var item in itemsSource)
            {
                var container = GetContainerForItemOverride();
                container.DataContext = item;
                foreach (var setter in ItemContainerStyle?.Setters ?? []) Xaml.Set(container, setter.Property, (string)setter.Value, null);
                PrepareContainerForItemOverride(container, item);
                panel.Children.Add(container);
            }
        }

        protected virtual FrameworkElement GetContainerForItemOverride() => new ContentControl();

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item) { }

        internal override IEnumerable<UIElement> VisualChildren => [panel];
    }

    public class ItemContainerGenerator
    {
        public object ItemFromContainer(DependencyObject container) => ((FrameworkElement)container).DataContext;
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs(Point position) : RoutedEventArgs
    {
        public Point GetPosition(UIElement relativeTo) =>
            relativeTo == null ? position : new Point(position.X - relativeTo.Bounds.X, position.Y - relativeTo.Bounds.Y);
    }

    public class MouseButtonEventArgs(Point position) : MouseEventArgs(position) { }
}

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        // The subtree's elements whose rectangle holds the point, topmost (deeper, later) first.
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree) =>
            Walk(subtree).Where(e => e.Bounds.Contains(intersectingPoint)).Reverse();

        internal static IEnumerable<UIElement> Walk(UIElement element) => element.VisualChildren.SelectMany(Walk).Prepend(element);
    }
}
