// Stand-in for the web page that holds the plug-in: starts the app, prints the page as text and
// passes it the mouse lines read from standard input.
using System.Windows.Browser;
using Telerik.Windows.Controls.DragDrop;

HtmlPage.Run(new ListBoxToTileView.App(), () => RadDragAndDropManager.CurrentDrag);
