// Stand-in for the tile view's drag and drop manager, written from the app's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls.DragDrop
{
    public enum DragStatus { Dragging, DraggingOver, DropComplete, DragComplete }

    public class DragDropOptions
    {
        public UIElement Source, Destination, DragCue;
        public DragStatus Status;
        public object Payload, ArrowCue;
    }

    public class DragDropEventArgs(DragDropOptions options) : RoutedEventArgs
    {
        public DragDropOptions Options { get; } = options;
    }

    public class DragDropQueryEventArgs(DragDropOptions options) : DragDropEventArgs(options)
    {
        public bool QueryResult { get; set; }
    }

    // A press on an AllowDrag element may start a drag; on each move the source and the AllowDrop element
    // under the pointer are asked, and a release drops where both said yes.
    public static class RadDragAndDropManager
    {
        public static readonly RoutedEvent DragQueryEvent = new(), DragInfoEvent = new(), DropQueryEvent = new(), DropInfoEvent = new();
        static readonly HashSet<UIElement> dropTargets = new();
        static DragDropOptions options;
        static UIElement root;

        public static (UIElement DragCue, bool DropPossible)? CurrentDrag { get; private set; }

        public static void SetAllowDrag(UIElement element, bool value)
        {
            // Passing false leaves an earlier true in place here. In Telerik's manager AllowDrag
            // is an attached value that is simply replaced, so false turns dragging off.
            if (value) element.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPress), true);
        }

        public static void SetAllowDrop(UIElement element, bool value)
        {
            if (value) dropTargets.Add(element);
            else dropTargets.Remove(element);
        }

        public static ContentControl GenerateArrowCue() => new();

        // Follows the root visual's moves and releases, so that the page's own handlers have run.
        static void OnPress(object sender, MouseButtonEventArgs e)
        {
            options = new DragDropOptions { Source = (UIElement)sender };
            if (root == Application.Current.RootVisual) return;
            root = Application.Current.RootVisual;
            root.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(OnMove), true);
            root.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnRelease), true);
        }

        static bool Query(RoutedEvent routedEvent, UIElement target, DragStatus status)
        {
            options.Status = status;
            var e = new DragDropQueryEventArgs(options);
            target.RaiseEvent(routedEvent, e);
            return e.QueryResult;
        }

        static void OnMove(object sender, MouseEventArgs e)
        {
            if (options == null) return;
            if (CurrentDrag == null && !Query(DragQueryEvent, options.Source, DragStatus.Dragging))
            {
                options = null;
                return;
            }
            options.Destination = VisualTreeHelper.FindElementsInHostCoordinates(e.GetPosition(null), root).FirstOrDefault(dropTargets.Contains);
            var dragPossible = Query(DragQueryEvent, options.Source, DragStatus.DraggingOver);
            var dropPossible = options.Destination != null && Query(DropQueryEvent, options.Destination, DragStatus.DraggingOver);
            CurrentDrag = (options.DragCue, dragPossible && dropPossible);
        }

        static void OnRelease(object sender, MouseButtonEventArgs e)
        {
            if (CurrentDrag is { DropPossible: true })
            {
                options.Status = DragStatus.DropComplete;
                options.Destination.RaiseEvent(DropInfoEvent, new DragDropEventArgs(options));
                options.Status = DragStatus.DragComplete;
                options.Source.RaiseEvent(DragInfoEvent, new DragDropEventArgs(options));
            }
            options = null;
            CurrentDrag = null;
        }
    }
}
