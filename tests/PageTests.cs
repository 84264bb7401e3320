/*
 * Tests drive the whole app through the host's entry point, feeding mouse lines as standard input
 * and checking the printed layout and drag cues. Because Console streams are shared by the whole
 * process, each Run swaps standard input and output before starting the app. Boards reduces the
 * last printed page to header digits, so each test can compare which cards sit on which board.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using Xunit;

namespace ListBoxToTileView.Tests
{
    // Each test starts the page as `dotnet run --project stubs/Host` does, with mouse lines as its input.
    public class PageTests
    {
        /// <summary>
        /// Presses the left board's first grip bar at 10,10. The move to 20,20 starts the drag, and
        /// the button is released at 500,100 over the right board, which covers x 400 to 800.
        /// </summary>
        const string DragLeftToRight = "down 10 10\nmove 20 20\nmove 500 100\nup 500 100\n";

        static string Run(string input)
        {
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            // Runs the host's top-level statements with no arguments. The call returns only once
            // ReadLine gives null at the end of input, so all output is written by the time it
            // comes back.
            Assembly.Load("Host").EntryPoint.Invoke(null, new object[] { new string[0] });
            return output.ToString();
        }

        // The headers of the last page printed: the left board's, "|", then the right board's.
        static string Boards(string output) => Regex.Replace(output[output.LastIndexOf("LayoutRoot")..],
            @"(?s)secondTileView|Header (\d)|.", m => m.Value == "secondTileView" ? "|" : m.Groups[1].Value);

        [Fact]
        public void StartShowsBothBoardsWithTheirCards()
        {
            var page = Run("");
            // Boards keeps the digit of each "Header n" and turns "secondTileView" into "|". So at
            // start the left board holds cards 5 to 9 and the right board holds 0 to 4.
            Assert.Equal("56789|01234", Boards(page));
            // In the 800 by 600 page the right board fills x 400 to 800. Its five cards are 120
            // high each, split into a 60-high grip bar and two 30-high lines.
            Assert.Contains("  secondTileView [400,0 400x600]\n    GripBarElement [400,0 400x60]\n      Header 0 [400,0 400x60]\n"
                + "    Description 0 [400,60 400x30]\n    Details 0 [400,90 400x30]\n", page);
        }

        [Fact]
        public void CardDraggedByItsGripBarMovesToTheOtherBoardEitherWay()
        {
            var output = Run(DragLeftToRight + "down 410 10\nmove 420 20\nmove 100 300\nup 100 300\n");
            // Both cues come from the first drag: at 20,20 it is still over its own board, and at
            // 500,100 it is over the other board. The second drag, from 410,10, then carries card
            // 0 to the end of the left board.
            Assert.Contains("drag cue: Header 5, no drop here\ndrag cue: Header 5, drop possible\n", output);
            Assert.Equal("67890|12345", Boards(output));
        }

        [Fact]
        public void PressOffTheGripBarOrDropOverItsOwnBoardChangesNothing()
        {
            // 10,70 falls on Description 0, below the 60-high grip bar, so no drag starts.
            var output = Run("down 10 70\nmove 20 80\nmove 500 100\nup 500 100\n");
            Assert.DoesNotContain("drag cue", output);
            Assert.Equal("56789|01234", Boards(output));

            output = Run("down 10 10\nmove 20 20\nmove 100 300\nup 100 300\n");
            Assert.DoesNotContain("drop possible", output);
            Assert.Equal("56789|01234", Boards(output));
        }

        [Fact]
        public void UnhandledErrorIsReportedToThePageAndTheAppGoesOn()
        {
            var error = new StringWriter();
            Console.SetError(error);
            // Queued before Run, so it throws while the dispatcher queue is drained after the
            // first, empty input line. The later drag still moves card 5, as the boards show.
            Deployment.Current.Dispatcher.BeginInvoke(() => throw new InvalidOperationException("a \"quoted\"\r\nline"));
            Assert.Equal("6789|012345", Boards(Run(DragLeftToRight)));
            // The expected script has the double quotes turned into single quotes and the line
            // break written as an escaped \n.
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application a 'quoted'\\nline   at ", error.ToString());
        }
    }
}
