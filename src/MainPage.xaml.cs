/*
 * Moves data items between two RadTileView controls by drag and drop. Each view is filled with its
 * own ObservableCollection of DataItem objects and is registered as both drag source and drop
 * target. A press on a tile's grip bar records that tile in draggingContainer, which OnDragQuery
 * requires before it answers, and the bound item travels as the payload. On drop, OnDropInfo adds
 * the item to the target's collection and OnDragInfo removes it from the source's. Tile drag start
 * and end handlers set sourceTileView, which the mouse-move handler uses to set showQuery.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Telerik.Windows;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Linq;

namespace ListBoxToTileView
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Tile whose grip bar was pressed by the last left-button press; every press sets or
        /// clears it, and OnDragQuery answers only for this tile.
        /// </summary>
        private RadTileViewItem draggingContainer = null;
        /// <summary>
        /// The view whose own tile reordering is running, from TileDragStarted until TileDragEnded;
        /// null otherwise.
        /// </summary>
        private RadTileView sourceTileView=null;
        /// <summary>
        /// True only while a reorder is running and the pointer is over a different RadTileView;
        /// OnDragQuery returns it as the drag-over answer.
        /// </summary>
        private bool showQuery;

        public MainPage()
        {
            InitializeComponent();

            // The first view gets items 5 to 9 and the second items 0 to 4, so every header is
            // distinct across both views.
            this.firstTileView.ItemsSource = GenerateList();
            this.secondTileView.ItemsSource = GenerateTiles();

            // Both views get the same four handlers, so an item can move in either direction.
            this.firstTileView.AddHandler(RadDragAndDropManager.DragQueryEvent, new EventHandler<DragDropQueryEventArgs>(OnDragQuery));
            this.firstTileView.AddHandler(RadDragAndDropManager.DragInfoEvent, new EventHandler<DragDropEventArgs>(OnDragInfo));

            this.secondTileView.AddHandler(RadDragAndDropManager.DragQueryEvent, new EventHandler<DragDropQueryEventArgs>(OnDragQuery));
            this.secondTileView.AddHandler(RadDragAndDropManager.DragInfoEvent, new EventHandler<DragDropEventArgs>(OnDragInfo));

            this.secondTileView.AddHandler(RadDragAndDropManager.DropQueryEvent, new EventHandler<DragDropQueryEventArgs>(OnDropQuery));
            this.secondTileView.AddHandler(RadDragAndDropManager.DropInfoEvent, new EventHandler<DragDropEventArgs>(OnDropInfo));

            this.firstTileView.AddHandler(RadDragAndDropManager.DropQueryEvent, new EventHandler<DragDropQueryEventArgs>(OnDropQuery));
            this.firstTileView.AddHandler(RadDragAndDropManager.DropInfoEvent, new EventHandler<DragDropEventArgs>(OnDropInfo));

            // Passing true makes this handler run even after a tile has marked the press as
            // handled, so a grip press is still seen.
            this.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(MouseLeftButtonDown), true);

        }
        /// <summary>
        /// Builds five items numbered 5 to 9, e.g. "Header 5" to "Header 9"; each call returns a
        /// new collection, so adds and removes stay per view.
        /// </summary>
        public ObservableCollection<DataItem> GenerateList()
        {
            ObservableCollection<DataItem> newCollection = new ObservableCollection<DataItem>();
            for (int i = 5; i < 10; i++)
            {
                DataItem item = new DataItem();
                item.Header = string.Format("Header {0}", i);
                item.Description = string.Format("Description {0}", i);
                item.Details = string.Format("Details {0}", i);

                newCollection.Add(item);
            }
            return newCollection;
        }
        public ObservableCollection<DataItem> GenerateTiles()
        {
            ObservableCollection<DataItem> newCollection = new ObservableCollection<DataItem>();
            for (int i = 0; i < 5; i++)
            {
                DataItem item = new DataItem();
                item.Header = string.Format("Header {0}", i);
                item.Description = string.Format("Description {0}", i);
                item.Details = string.Format("Details {0}", i);

                newCollection.Add(item);
            }
            return newCollection;
        }

        #region Drag And Drop
        /// <summary>
        /// Sources other than the tile recorded by the last grip press get no answer from this
        /// handler.
        /// </summary>
        private void OnDragQuery(object sender, DragDropQueryEventArgs e)
        {
            RadTileViewItem container = e.Options.Source as RadTileViewItem;
            if (draggingContainer != null && draggingContainer == container)
            {
                if (e.Options.Status == DragStatus.DraggingOver && container != null)
                {
                    // Over a target, whether the drag may go on follows showQuery from the
                    // mouse-move handler.
                    e.QueryResult = this.showQuery;
                    e.Handled = true;

                    // The cue shows the dragged item's data through the DragCueTemplate resource.
                    ContentControl cue = new ContentControl();
                    cue.Content = container.DataContext;
                    cue.ContentTemplate = this.Resources["DragCueTemplate"] as DataTemplate;
                    e.Options.DragCue = cue;

                    e.Options.ArrowCue = RadDragAndDropManager.GenerateArrowCue();

                    //Populate DragPayload for the EventArgs - this will be sent to the destination object when it is dropped on it.
                    e.Options.Payload = container.ParentTileView.ItemContainerGenerator.ItemFromContainer(container);
                }
                // When the drag starts, the grip-pressed tile is always allowed to go.
                if (e.Options.Status == DragStatus.Dragging)
                {
                    e.QueryResult = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Every drop on either view is accepted; OnDropInfo decides whether anything is added.
        /// </summary>
        private void OnDropQuery(object sender, DragDropQueryEventArgs e)
        {
            e.Handled = true;
            e.QueryResult = true;
        }

        private void OnDropInfo(object sender, DragDropEventArgs e)
        {
            // The source may be the view itself or an element inside it, so the nearest
            // RadTileView ancestor is the fallback.
            RadTileView sourceTV = (e.Options.Source as RadTileView) ?? e.Options.Source.ParentOfType<RadTileView>();
            // A drop back onto the source view adds nothing, so the item is not duplicated.
            if (e.Options.Destination != sourceTV)
            {
                ItemsControl destinationControl = e.Options.Destination as ItemsControl;                
                // Only the final DropComplete stage appends the payload to the destination's bound
                // list, which the view then shows as a new tile.
                if (e.Options.Status == DragStatus.DropComplete && destinationControl != null)
                {
                    (destinationControl.ItemsSource as IList).Add(e.Options.Payload);
                }
            }
        }

        private void OnDragInfo(object sender, DragDropEventArgs e)
        {
            // Removes the payload from the sender's list once the drag completes and the
            // destination is not the sender; with OnDropInfo this makes a move. Example: dragging
            // "Header 5" from the first view to the second adds it to the second list, then
            // removes it from the first.
            if (e.Options.Status == DragStatus.DragComplete && e.Options.Destination != sender)
            {
                ItemsControl sourceControl = sender as ItemsControl;
                (sourceControl.ItemsSource as IList).Remove(e.Options.Payload);
            }
        } 
        #endregion

        #region MouseDown
        private void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A Border hit is used as it stands; any other element is replaced by its nearest
            // Border ancestor.
            FrameworkElement elementFromPoint = e.OriginalSource as FrameworkElement;
            if (elementFromPoint != null)
            {
                if (!(elementFromPoint is Border))
                {
                    elementFromPoint = elementFromPoint.ParentOfType<Border>();
                }

                // Only the border named GripBarElement starts a drag; any other press clears
                // draggingContainer.
                if (elementFromPoint != null && elementFromPoint.Name == "GripBarElement")
                {
                    draggingContainer = elementFromPoint.ParentOfType<RadTileViewItem>();
                    return;
                }
            }

            draggingContainer = null;
        }
        #endregion

        #region MouseMove
        private void LayoutRoot_MouseMove(object sender, MouseEventArgs e)
        {
            if (sourceTileView != null)
            {
                // Hit-tests at the pointer position relative to the whole page and takes the first
                // RadTileView returned.
                IEnumerable<UIElement> allElementsUnderMouse = VisualTreeHelper.FindElementsInHostCoordinates(e.GetPosition(null), this);
                UIElement underlyingElement = allElementsUnderMouse.Where(elem => elem is RadTileView).FirstOrDefault();
                // Example: reordering in the first view with the pointer over the second gives
                // true; over the first view itself, false.
                if (underlyingElement != null && underlyingElement != sourceTileView)
                {
                    showQuery = true;
                    return;
                }
            }
            showQuery = false;
        }
        #endregion

        #region TileView Event Handlers
        private void TileDragStarted(object sender, TileViewDragEventArgs e)
        {
            // Starts the window in which mouse moves may set showQuery to true.
            sourceTileView = sender as RadTileView;
        }

        private void TileDragEnded(object sender, TileViewDragEventArgs e)
        {
            // With this cleared, the next mouse move sets showQuery back to false.
            sourceTileView = null;
        } 
        #endregion
    }
}
