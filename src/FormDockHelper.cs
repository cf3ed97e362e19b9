using System;
using System.Windows.Forms;
using System.Drawing;

namespace DockHelper
{
    /// <summary>
    /// Helper methods to dock a form next to a parent form.
    /// </summary>
    public class FormDockHelper
    {

        public enum DockLocation
        {
            TopLeft,
            TopRight,
            BottomLeft,
            BottomRight,
            None
        };

        /// <summary> Stickyness for form docking</summary>
        private const int dockAlign = 16;

        /// <summary> Form to Dock</summary>
        private Form mainForm;
        /// <summary> Parent form/map to dock</summary>
        private Form parentForm;
        /// <summary> Where the form should dock</summary>
        private DockLocation dockLocation;
        /// <summary> Is the form docked?</summary>
        private bool dockActive;
        /// <summary> This shifts the dock location an the specific amount</summary>
        private Point dockOffset;
        /// <summary> MainForm initial aspect ratio to maintain when resizing </summary>
        double aspectRatio;
        /// <summary> Resize and keep aspect ratio?</summary>
        bool keepAspectRatio;
        /// <summary> Maximal width allowed to set </summary>
        int maxWidth;
        /// <summary> Maximal height allowed to set </summary>
        int maxHeight;
        /// <summary> Do we want to fit the form the the available screen space >D </summary>
        bool fillToRight;

        public FormDockHelper( Form mainForm, Form parentForm, DockLocation location, bool keepAspect = true )
        {
            this.mainForm = mainForm;
            // Left null on purpose so SwitchParentForm sees no old parent and attaches the new one
            // through its normal path.
            this.parentForm = null;
            this.dockLocation = location;
            this.dockActive = false;
            this.keepAspectRatio = keepAspect;
            this.dockOffset = new Point(0, 0);
            this.fillToRight = false;
            this.maxWidth = 0;
            this.maxHeight = 0;
        
            // Ratio is client width over height taken once here; a zero client height gives
            // infinity or NaN, which the size math below then uses.
            this.aspectRatio = (double)mainForm.ClientSize.Width / mainForm.ClientSize.Height;

            // Attach our parent form
            SwitchParentForm( parentForm );

            // Register Event Handlers for resizing of the old form and again when the map is opened/resized
            mainForm.LocationChanged += MainForm_LocationChanged;
            mainForm.SizeChanged += MainForm_SizeChanged;
            mainForm.ResizeEnd += MainForm_ResizeEnd;
            mainForm.Shown += MainForm_Shown;
            mainForm.Disposed += MainForm_Disposed;
        }

        public void FillToRight( bool val )
        {
            fillToRight = val;
        }

        public void SwitchParentForm( Form newForm )
        {
            // This forms is doesn't need a parent
            if ( dockLocation == DockLocation.None )
                return;

            // Remove old docking and change parent
            if ( parentForm != null )
            {
                // This is the same parent => no need to proceed
                if ( parentForm.Equals(newForm) )
                    return;

                // Deactivate old parent form
                parentForm.Move -= ParentForm_Move;
            }

            // Set parent and register move event
            parentForm = newForm;

            // This map doesn't exist, so we cannot dock the form
            if ( parentForm == null )
            { 
                // With no parent, docking stops until a new parent is set.
                dockActive = false;
                return;
            }

            dockActive = true;
            // The parent's Move drives the follow; the old handler is removed above so a switched
            // parent does not keep moving this form.
            parentForm.Move += ParentForm_Move;
            UpdateLocation();
        }

        /// <summary> Form resizing was complete :) </summary>
        private void MainForm_ResizeEnd( object sender, System.EventArgs e )
        {
            UpdateSizeAndAspectRatio( maxWidth, maxHeight );
        }

        /// <summary> Form is shown :: Init </summary>
        private void MainForm_Shown( object sender, System.EventArgs e )
        {
            // Runs the snap check once on show so a form that opens at the dock point is placed
            // exactly.
            MainForm_LocationChanged( sender, e );
        }

        /// <summary> Form is disposed :: Stop following the parent </summary>
        private void MainForm_Disposed( object sender, System.EventArgs e )
        {
            SwitchParentForm( null );
        }

        /// <summary> Update the size and apsect ratio </summary>
        private void UpdateSizeAndAspectRatio( int maxW, int maxH )
        {

            // We want to keep the aspect-ratio
            if ( keepAspectRatio )
            {
                Size sz = mainForm.ClientSize;
                double currAR = (double)sz.Width / sz.Height;

                // Only change the size if we need to
                if ( currAR != aspectRatio || ( maxW != 0 && maxH != 0 && (sz.Height > maxH || sz.Width > maxW) ) )
                {
                    // Resize by width - what a wonder, scaling locks to width first
                    sz.Height = (int)( sz.Width / aspectRatio );

                    // We have a maximum width/height
                    if ( maxW != 0 && maxH != 0 )
                    {
                        // Size limited by width
                        if ( sz.Width > maxW )
                        {
                            // Width over the limit: clamp width and derive height, e.g. maxW 400
                            // at ratio 2.0 gives 400x200.
                            sz.Width = maxW;
                            sz.Height = (int)( maxW / aspectRatio );
                        }
                        if ( sz.Height > maxH )
                        {
                            // Size is limited by height
                            sz.Width = (int)( maxH * aspectRatio );
                            // Height over the limit: clamp height and derive width, e.g. maxH 150
                            // at ratio 2.0 gives 300x150.
                            sz.Height = maxH;
                        }
                    }

                }

                // Set new size
                mainForm.ClientSize = sz;
            }

        }

        private void MainForm_SizeChanged( object sender, System.EventArgs e )
        {

        }
        
        /// <summary> Location changed :: Check if we are at the right location, add sticky location </summary>
        private void MainForm_LocationChanged( object sender, System.EventArgs e )
        {
            // We don't have a parent form, we cannot dock
            if ( !IsDockPossible() )
                return;

            // Get current dock point
            Point dockPoint = GetDockLocation();

            // Add sticky location around the dock location
            Rectangle align = new Rectangle( dockPoint.X - dockAlign, dockPoint.Y - dockAlign, dockAlign * 2, dockAlign * 2 );

            // Activate dock
            if ( align.Contains( mainForm.Location ) )
            {
                // Within dockAlign (16) pixels of the dock point in both axes the form snaps back;
                // setting Location here raises LocationChanged again, which lands inside the box
                // and stays docked.
                dockActive = true;
                UpdateLocation();
            }
            // Can't be docked
            else
            { 
                // Dragging out of the snap box releases the dock, so parent moves stop pulling
                // this form along.
                dockActive = false;
            }

        }

        public void SetDockOffset( Point offset )
        {
            dockOffset = offset;
            // Applies the new offset at once while docked; when not docked it is used at the next
            // snap.
            UpdateLocation();
        }

        /// <summary> Get the required dock location </summary>
        private Point GetDockLocation( Form frm, Point offset )
        {
            // Dock to some point
            Point dockPoint = new Point( 0, 0 );

            // Without a parent the point is 0,0; callers check IsDockPossible or dockActive first.
            if ( frm == null )
                return dockPoint;


            // Corners use the outer Size of the parent, so borders are included; None leaves the
            // point at 0,0.
            switch ( this.dockLocation )
            {
                // To the top left of the window
                case DockLocation.TopLeft:
                    dockPoint = new Point( 
                        frm.Location.X + offset.X,
                        frm.Location.Y + offset.Y );
                break;

                // To the top right of the window
                case DockLocation.TopRight:
                    dockPoint = new Point( 
                        frm.Location.X + frm.Size.Width + offset.X,
                        frm.Location.Y + offset.Y );
                break;
                
                // Bottom left of the window
                case DockLocation.BottomLeft:
                    dockPoint = new Point( 
                        frm.Location.X + offset.X,
                        frm.Location.Y + frm.Size.Height + offset.Y );
                break;
                
                // Bottom right of the window
                case DockLocation.BottomRight:
                    dockPoint = new Point( 
                        frm.Location.X + frm.Size.Width + offset.X,
                        frm.Location.Y + frm.Size.Height + offset.Y );
                break;
            
                default:
                break;
            }

            return dockPoint;
        }

        /// <summary> Get the required dock location </summary>
        private Point GetDockLocation()
        {
            return GetDockLocation( parentForm, dockOffset );
        }

        /// <summary> Parent form is moved, the child needs to keep up </summary>
        private void ParentForm_Move( object sender, System.EventArgs e )
        {
            UpdateLocation();
        }
        
        /// <summary> Update location </summary>
        public void UpdateLocation()
        {
            // Only while docked; a form dragged away keeps its own position.
            if ( !dockActive )
                return;

            Point loc = GetDockLocation();
            // Location is set before sizing so the fill math uses the new top left corner.
            mainForm.Location = loc;

            // Old functionality that we might need again
            if (fillToRight)
            {
                // Get available screen space
                Screen screen = Screen.FromControl(parentForm);

                // Size reaches from the dock point to the working area's right and bottom edges;
                // if the dock point is past them, the values are zero or negative.
                int height = screen.WorkingArea.Bottom - loc.Y; 
                int width = screen.WorkingArea.Right - loc.X; 
                mainForm.Size = new Size(width, height);
            }
        }

        /// <summary> Update maximal size </summary>
        public void UpdateMaxSize( Size size )
        {

            // No change, we don't want to loop
            if ( size.Width == maxWidth && size.Height == maxHeight )
                return;
            // Update
            maxWidth = size.Width;
            maxHeight = size.Height;
            // Re-runs the aspect and max-size pass at once; the handler ignores its sender and
            // event arguments, so nulls are fine.
            MainForm_ResizeEnd( null, null );
        }

        /// <summary> Set keep aspect ratio </summary>
        public void SetKeepAspectRatio( bool keepAspect )
        {
            keepAspectRatio = keepAspect;
        }

        /// <summary> Update keep aspect ratio </summary>
        public void UpdateAspectRatio()
        {
            aspectRatio = (double)mainForm.ClientSize.Width / mainForm.ClientSize.Height;
            // Takes the current client shape as the new ratio to keep, then reapplies the max
            // limits against it.
            MainForm_ResizeEnd( null, null );
        }

        /// <summary> Magic :: Resize window to fit screen </summary>
        public void ResizeToFitScreen()
        {

            if ( !IsDockPossible() )
                return;

            // Get available screen space
            Screen screen = Screen.FromControl(parentForm);

            Point loc = GetDockLocation();

            // Get the lowest amount of space
            int width = Math.Min( screen.WorkingArea.Right - loc.X - (mainForm.Width - mainForm.ClientSize.Width), mainForm.ClientSize.Width ); 
            int height = Math.Min( screen.WorkingArea.Bottom - loc.Y - (mainForm.Height - mainForm.ClientSize.Height), mainForm.ClientSize.Height ); 
            Size newSize = new Size( width, height );

            // Only resize window when we need to
            if ( mainForm.ClientSize != newSize )
            {
                mainForm.ClientSize = new Size( width, height );
                // The client width and height that fit are passed as client maximums, so the
                // aspect pass can shrink the form further.
                UpdateSizeAndAspectRatio( width, height );
            }

        }

        public bool IsDockPossible()
        { 
            return parentForm != null;
        }

    }
}
