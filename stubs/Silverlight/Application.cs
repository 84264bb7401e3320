// Stand-in for the Silverlight runtime: the application, its dispatcher and the web page that holds it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs(Exception exceptionObject) : EventArgs
    {
        public Exception ExceptionObject { get; } = exceptionObject;
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application() => Current = this;

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new();

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator) => Xaml.Load(component, resourceLocator);

        // Runs the app's work; an exception that escapes it goes to UnhandledException.
        internal void Run(Action work)
        {
            try
            {
                work();
            }
            catch (Exception escaped)
            {
                var e = new ApplicationUnhandledExceptionEventArgs(escaped is TargetInvocationException { InnerException: { } inner } ? inner : escaped);
                UnhandledException?.Invoke(this, e);
                if (!e.Handled) throw;
            }
        }

        internal void Start() => Startup?.Invoke(this, new StartupEventArgs());

        internal void End() => Exit?.Invoke(this, EventArgs.Empty);
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new();
        public Dispatcher Dispatcher { get; } = new();
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal readonly Queue<Action> Work = new();

        /// <summary>
        /// Only queues the action. Silverlight's dispatcher runs queued work on the UI thread by
        /// itself, but in this stub nothing runs until HtmlPage.Run drains the queue after each
        /// input line.
        /// </summary>
        public void BeginInvoke(Action work) => Work.Enqueue(work);
    }
}

namespace System.Windows.Browser
{
    public class HtmlWindow
    {
        // Writes the script to standard error, where the page's script console shows it.
        public void Eval(string code) => Console.Error.WriteLine(code);
    }

    // The 800 by 600 page: starts the app, then raises the mouse lines of standard input, printing itself
    // after each, or in its place the drag under way.
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new();

        public static void Run(Application app, Func<(UIElement DragCue, bool DropPossible)?> drag)
        {
            UIElement.Captured = null;
            app.Run(app.Start);
            for (var line = ""; line != null; line = Console.ReadLine())
            {
                var words = line.Split(' ');
                if (words.Length == 3)
                {
                    var point = new Point(int.Parse(words[1]), int.Parse(words[2]));
                    var routed = words[0] == "down" ? UIElement.MouseLeftButtonDownEvent : words[0] == "up" ? UIElement.MouseLeftButtonUpEvent : UIElement.MouseMoveEvent;
                    var e = routed == UIElement.MouseMoveEvent ? new MouseEventArgs(point) : new MouseButtonEventArgs(point);
                    var target = UIElement.Captured ?? VisualTreeHelper.FindElementsInHostCoordinates(point, app.RootVisual).FirstOrDefault();
                    e.OriginalSource = target;
                    app.Run(() => target?.RaiseEvent(routed, e));
                }
                while (Deployment.Current.Dispatcher.Work.TryDequeue(out var work)) app.Run(work);
                app.RootVisual.Arrange(new Rect(0, 0, 800, 600));
                if (drag() is (var cue, var possible))
                    Console.WriteLine($"drag cue: {string.Join(" ", VisualTreeHelper.Walk(cue).OfType<TextBlock>().Select(t => t.Text))}, {(possible ? "drop possible" : "no drop here")}");
                else
                    Print(app.RootVisual, "");
            }
            app.Run(app.End);
        }

        // A line for each named element and each text, indented under the one that holds it.
        static void Print(UIElement element, string indent)
        {
            var label = element is TextBlock text ? text.Text : (element as FrameworkElement)?.Name;
            if (label != null)
            {
                var r = element.Bounds;
                Console.WriteLine($"{indent}{label} [{r.X},{r.Y} {r.Width}x{r.Height}]");
                indent += "  ";
            }
            foreach (var child in element.VisualChildren) Print(child, indent);
        }
    }
}
