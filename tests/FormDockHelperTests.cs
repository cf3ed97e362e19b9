/*
 * Tests FormDockHelper on forms that are placed by hand and never shown, judging each behaviour
 * only by the child's Location, Size or ClientSize afterwards. Each test makes fresh forms, builds
 * a helper, which docks the child at once, and then moves a form, calls a helper method or raises
 * ResizeEnd before reading the child's geometry back. Most tests use a parent at 100,100 of
 * 400x300 and a child whose client area is 200x100. ResizableForm lets a test set a client size
 * and fire ResizeEnd in that order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DockHelper;
using Xunit;

namespace DockHelper.Tests
{
    /// <summary> One test a job of FormDockHelper, on forms that are placed by hand and never shown. </summary>
    public class FormDockHelperTests
    {
        /// <summary> A form whose resize end a test can raise </summary>
        private class ResizableForm : Form
        {
            /// <summary> Raise ResizeEnd as the end of a user's drag does </summary>
            public void EndResize( Size clientSize )
            {
                // The size is set before the event is raised, so the handler sees the new client
                // size and can rewrite ClientSize, which is what the tests assert.
                ClientSize = clientSize;
                OnResizeEnd( EventArgs.Empty );
            }
        }

        /// <summary> A form placed by hand at a location and size </summary>
        private static T MakeForm<T>( int x, int y, int width, int height ) where T : Form, new()
        {
            // A manual start position makes the given Location take effect.
            return new T { StartPosition = FormStartPosition.Manual, Location = new Point( x, y ), Size = new Size( width, height ) };
        }

        /// <summary> A parent at 100,100 of size 400x300 </summary>
        private static Form MakeParent()
        {
            return MakeForm<Form>( 100, 100, 400, 300 );
        }

        /// <summary> A child at 7,7 with client size 200x100, so a ratio of 2.0 </summary>
        private static ResizableForm MakeChild()
        {
            ResizableForm child = MakeForm<ResizableForm>( 7, 7, 250, 150 );
            // Setting the client size after the outer size fixes the ratio at 200 / 100 = 2.0,
            // whatever the border widths are.
            child.ClientSize = new Size( 200, 100 );
            return child;
        }

        [Fact]
        public void DocksAtEachCornerAndNotWithNone()
        {
            Form parent = MakeParent();
            // These are the corners of the 400x300 parent at 100,100: the left or right edge is
            // 100 or 500, and the top or bottom edge is 100 or 400.
            Point[] corners = { new Point( 100, 100 ), new Point( 500, 100 ), new Point( 100, 400 ), new Point( 500, 400 ) };
            for ( int i = 0; i < corners.Length; i++ )
            {
                Form child = MakeChild();
                // The cast relies on DockLocation values 0 to 3 pairing with the corners in this
                // order.
                new FormDockHelper( child, parent, (FormDockHelper.DockLocation)i );
                Assert.Equal( corners[i], child.Location );
            }

            Form free = MakeChild();
            // With None the child keeps its own 7,7, and the helper reports that no dock is
            // possible.
            FormDockHelper none = new FormDockHelper( free, parent, FormDockHelper.DockLocation.None );
            Assert.Equal( new Point( 7, 7 ), free.Location );
            Assert.False( none.IsDockPossible() );
        }

        [Fact]
        public void FollowsTheParent()
        {
            Form parent = MakeParent();
            Form child = MakeChild();
            new FormDockHelper( child, parent, FormDockHelper.DockLocation.TopRight );
            // The parent moves by 50,20, so the TopRight-docked child goes to 150 + 400 = 550,
            // 120.
            parent.Location = new Point( 150, 120 );
            Assert.Equal( new Point( 550, 120 ), child.Location );
        }

        [Fact]
        public void ReleasesWhenDraggedAwayAndSnapsBackNearTheDockPoint()
        {
            Form parent = MakeParent();
            Form child = MakeChild();
            new FormDockHelper( child, parent, FormDockHelper.DockLocation.TopLeft );

            // Dragging the child 100 pixels off its dock point releases it, so the next parent
            // move leaves it at 200,200.
            child.Location = new Point( 200, 200 );
            parent.Location = new Point( 120, 120 );
            Assert.Equal( new Point( 200, 200 ), child.Location );

            // Dropping it at 135,105 puts it 15 pixels off the parent's top-left at 120,120 on
            // each axis, so it snaps back there and follows the parent again.
            child.Location = new Point( 135, 105 );
            Assert.Equal( new Point( 120, 120 ), child.Location );
            parent.Location = new Point( 140, 140 );
            Assert.Equal( new Point( 140, 140 ), child.Location );
        }

        [Fact]
        public void SwitchesParentAndStopsWithNone()
        {
            Form oldParent = MakeParent();
            Form newParent = MakeForm<Form>( 300, 300, 200, 200 );
            Form child = MakeChild();
            FormDockHelper helper = new FormDockHelper( child, oldParent, FormDockHelper.DockLocation.TopLeft );

            // Switching docks the child at once at the new parent's top-left, and a later move of
            // the old parent is ignored.
            helper.SwitchParentForm( newParent );
            Assert.Equal( new Point( 300, 300 ), child.Location );
            oldParent.Location = new Point( 50, 50 );
            Assert.Equal( new Point( 300, 300 ), child.Location );

            // A null parent turns docking off, so UpdateLocation and parent moves leave the child
            // where it was.
            helper.SwitchParentForm( null );
            Assert.False( helper.IsDockPossible() );
            helper.UpdateLocation();
            newParent.Location = new Point( 310, 310 );
            Assert.Equal( new Point( 300, 300 ), child.Location );
        }

        [Fact]
        public void DockOffsetMovesTheDockedForm()
        {
            Form child = MakeChild();
            FormDockHelper helper = new FormDockHelper( child, MakeParent(), FormDockHelper.DockLocation.TopLeft );
            // The offset is added to the dock point, giving 100 + 10, 100 - 20.
            helper.SetDockOffset( new Point( 10, -20 ) );
            Assert.Equal( new Point( 110, 80 ), child.Location );
        }

        [Fact]
        public void ResizeEndKeepsTheAspectRatio()
        {
            ResizableForm child = MakeChild();
            FormDockHelper helper = new FormDockHelper( child, MakeParent(), FormDockHelper.DockLocation.BottomLeft );

            // With the 2.0 ratio taken at construction, a width of 300 gives a height of 300 / 2 =
            // 150.
            child.EndResize( new Size( 300, 100 ) );
            Assert.Equal( new Size( 300, 150 ), child.ClientSize );

            helper.SetKeepAspectRatio( false );
            child.EndResize( new Size( 300, 100 ) );
            Assert.Equal( new Size( 300, 100 ), child.ClientSize );

            helper.SetKeepAspectRatio( true );
            // UpdateAspectRatio takes the current 300x100 as the new ratio of 3.0, so a width of
            // 600 gives a height of 200.
            helper.UpdateAspectRatio();
            child.EndResize( new Size( 600, 100 ) );
            Assert.Equal( new Size( 600, 200 ), child.ClientSize );
        }

        [Fact]
        public void FillToRightReachesTheWorkingAreaEdges()
        {
            Form parent = MakeForm<Form>( 50, 60, 100, 100 );
            Form child = MakeChild();
            FormDockHelper helper = new FormDockHelper( child, parent, FormDockHelper.DockLocation.TopLeft );
            // The expected size depends on the working area of the screen the test runs on.
            Rectangle area = Screen.FromControl( parent ).WorkingArea;

            // Filling stretches the child docked at 50,60 to the area's right and bottom edges, so
            // its outer size becomes area.Right - 50 by area.Bottom - 60.
            helper.FillToRight( true );
            helper.UpdateLocation();
            Assert.Equal( new Size( area.Right - 50, area.Bottom - 60 ), child.Size );
        }

        [Fact]
        public void MaxSizeClampsOnlyWhatIsOverIt()
        {
            ResizableForm child = MakeChild();
            FormDockHelper helper = new FormDockHelper( child, MakeParent(), FormDockHelper.DockLocation.BottomLeft );

            // With a limit of 400x150 and a ratio of 2.0, 220 gives 220x110 and is kept; 360 gives
            // 360x180, which is over the height, so the size becomes 150 high and 150 x 2 = 300
            // wide; 500 gives 500x250 and ends at the same 300x150.
            helper.UpdateMaxSize( new Size( 400, 150 ) );
            child.EndResize( new Size( 220, 100 ) );
            Assert.Equal( new Size( 220, 110 ), child.ClientSize );
            child.EndResize( new Size( 360, 100 ) );
            Assert.Equal( new Size( 300, 150 ), child.ClientSize );
            child.EndResize( new Size( 500, 100 ) );
            Assert.Equal( new Size( 300, 150 ), child.ClientSize );

            // With a height limit of 250, 500x250 is over only the width, so the width drops to
            // 400 and the height to 400 / 2 = 200.
            helper.UpdateMaxSize( new Size( 400, 250 ) );
            child.EndResize( new Size( 500, 100 ) );
            Assert.Equal( new Size( 400, 200 ), child.ClientSize );
        }

        [Fact]
        public void ResizeToFitScreenKeepsTheFormOnTheWorkingArea()
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Docked TopRight, the child's left edge is at area.Right - 200, and its client width
            // alone is 200, so its border carries it past the working area before the fit.
            Form parent = MakeForm<Form>( area.Right - 600, 100, 400, 300 );
            ResizableForm child = MakeChild();
            FormDockHelper helper = new FormDockHelper( child, parent, FormDockHelper.DockLocation.TopRight );

            helper.ResizeToFitScreen();
            Assert.True( area.Contains( child.Bounds ), child.Bounds.ToString() );
            // The fit must keep the 2.0 ratio to one decimal place.
            Assert.Equal( 2.0, (double)child.ClientSize.Width / child.ClientSize.Height, 1 );

            // With no parent, the fit leaves the size as set.
            helper.SwitchParentForm( null );
            child.Size = new Size( 500, 300 );
            helper.ResizeToFitScreen();
            Assert.Equal( new Size( 500, 300 ), child.Size );
        }
    }
}
