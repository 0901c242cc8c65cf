/*
 * Draws a green rectangle over a device image for each button in the Buttons set. Each rectangle
 * is placed and sized from the button's ImageLocation, scaled by the container's current width and
 * height. Assigning a new set clears every marker and rebuilds them. Resizing the image resizes
 * the container to match and rescales the existing markers. A dictionary pairs each button with
 * its rectangle, so a refresh moves existing rectangles instead of adding duplicates.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using Common;
using m = BravoLio.Model;

namespace BravoLio.View.Content.Shared.WorkflowStatus
{
    /// <summary>
    /// Shows a marker over the device image for each of the given buttons.
    /// </summary>
    public partial class WSButtonMap : UserControl
    {
        /// <summary>
        /// Holds one rectangle per button already placed in ButtonIndicationContainer; it must stay
        /// in step with the container's children, which is why ClearButtonMarkers resets both
        /// together.
        /// </summary>
        private Dictionary<CommonDeviceButton, Rectangle> buttonMarkers;

        #region public HashSet<CommonDeviceButton> Buttons { get; set; }

        public static DependencyProperty ButtonsProperty =
            DependencyProperty.Register("Buttons", typeof(HashSet<CommonDeviceButton>), typeof(WSButtonMap),
            new FrameworkPropertyMetadata(null, OnButtonsChanged));

        public HashSet<CommonDeviceButton> Buttons
        {
            get { return (HashSet<CommonDeviceButton>)GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }

        /// <summary>
        /// RefreshUI only adds or moves markers and never removes them, so the old markers are
        /// cleared first; otherwise buttons missing from the new set would keep showing.
        /// </summary>
        private static void OnButtonsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WSButtonMap control = d as WSButtonMap;
            if (control != null)
            {
                control.ClearButtonMarkers();
                control.RefreshUI();
            }
        }
        #endregion public HashSet<CommonDeviceButton> Buttons { get; set; }

        public WSButtonMap()
        {
            InitializeComponent();
            // Creates the marker dictionary before any refresh can look buttons up in it.
            ClearButtonMarkers();
        }

        private void Buttons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshUI();
        }

        #region image size update method

        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeping the container the same size as the image makes the ImageLocation fractions
            // line up with the image.
            ButtonIndicationContainer.Width = e.NewSize.Width;
            ButtonIndicationContainer.Height = e.NewSize.Height;
            RefreshUI();
        }

        #endregion image size update method

        #region UI refresh method

        private void RefreshUI()
        {
            HashSet<CommonDeviceButton> tempButtons = Buttons;
            if (tempButtons == null)
            {
                return;
            }
            double width = ButtonIndicationContainer.Width;
            double height = ButtonIndicationContainer.Height;

            // add new mappings
            foreach (CommonDeviceButton button in tempButtons)
            {
                Rectangle buttonMarker = null;
                // ImageLocation is used as fractions of the container: in a 400 by 200 container,
                // X 0.25, Y 0.5 and Width 0.1 give a marker 40 wide at margin (100, 100).
                Rect rLoc = button.ImageLocation;

                if (!buttonMarkers.TryGetValue(button, out buttonMarker))
                {
                    buttonMarker = new Rectangle();
                    buttonMarker.StrokeThickness = 0;
                    buttonMarker.Fill = new SolidColorBrush(Color.FromRgb(20, 128, 35));
                    buttonMarker.HorizontalAlignment = HorizontalAlignment.Left;
                    buttonMarker.VerticalAlignment = VerticalAlignment.Top;
                    buttonMarkers.Add(button, buttonMarker);
                    ButtonIndicationContainer.Children.Add(buttonMarker);
                }

                buttonMarker.Height = height * rLoc.Height;
                buttonMarker.Width = width * rLoc.Width;
                double x = width * rLoc.X;
                double y = height * rLoc.Y;
                // The marker is aligned top-left, so its left and top margins act as its x and y
                // position.
                buttonMarker.Margin = new Thickness(x, y, 0, 0);
            }
        }

        private void ClearButtonMarkers()
        {
            buttonMarkers = new Dictionary<CommonDeviceButton, Rectangle>();
            ButtonIndicationContainer.Children.Clear();
        }

        #endregion UI refresh method
    }
}
