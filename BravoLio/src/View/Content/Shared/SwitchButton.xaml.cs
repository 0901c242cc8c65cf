/*
 * An image-based on/off toggle whose Value and IsSlider are bool dependency properties.
 * Construction and any change to either property run InitialDotButton. It chooses the icon URIs
 * from LocalizableStrings for the slider or plain style, loads them into the static onImage and
 * offImage, and shows the one that matches Value. A click swaps the picture and flips Value, which
 * runs the callback again. The images, names and _switchButton are static, so every instance
 * shares them and each InitialDotButton call overwrites them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BravoLio.Bridge.Model;

namespace BravoLio.View.Content.Shared
{
    /// <summary>
    /// Interaction logic for SwitchButton.xaml
    /// </summary>
    public partial class SwitchButton : UserControl
    {
        /// <summary>
        /// Set at the start of each InitialDotButton call, and read again by the constructor right
        /// after that call.
        /// </summary>
        private static SwitchButton _switchButton;

        /// <summary>
        /// Defaults to false; every change, including one made through a binding, runs
        /// ValueChangedCallBack.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(bool),
            typeof(SwitchButton), new PropertyMetadata(false, new PropertyChangedCallback(ValueChangedCallBack)));

        public static DependencyProperty IsSliderProperty = DependencyProperty.Register("IsSlider", typeof(bool),
            typeof(SwitchButton), new PropertyMetadata(false, new PropertyChangedCallback(IsSliderChangedCallBack)));

        /// <summary>
        /// Only their Source is used, and each InitialDotButton call replaces it with a new
        /// BitmapImage.
        /// </summary>
        private static Image onImage = new Image();
        private static Image offImage = new Image();

        private static string onImageName = LocalizableStrings.Images.IconOn;
        private static string offImageName = LocalizableStrings.Images.IconOff;

        private static void ValueChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var switchButton = d as SwitchButton;
            if (switchButton != null)
            {
                InitialDotButton(switchButton);
            }
        }

        private static void IsSliderChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var switchButton = d as SwitchButton;
            if (switchButton != null)
            {
                InitialDotButton(switchButton);
            }
        }

        public bool Value
        {
            get { return (bool)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsSlider
        {
            get { return (bool)GetValue(IsSliderProperty); }
            set { SetValue(IsSliderProperty, value); }
        }

        public SwitchButton()
        {
            InitializeComponent();
            InitialDotButton(this);
            // _switchButton is this instance here, since InitialDotButton has just stored it.
            Value = _switchButton.Value;
        }

        private static void InitialDotButton(SwitchButton switchButton)
        {
            _switchButton = switchButton;

            // Example: IsSlider true selects IsSliderIconOn and IsSliderIconOff, otherwise IconOn
            // and IconOff. The choice is written into the shared names on every call.
            if (_switchButton.IsSlider)
            {
                onImageName = LocalizableStrings.Images.IsSliderIconOn;
                offImageName = LocalizableStrings.Images.IsSliderIconOff;
            }
            else
            {
                onImageName = LocalizableStrings.Images.IconOn;
                offImageName = LocalizableStrings.Images.IconOff;
            }
            // The Uri(string) constructor throws on relative strings, so these image names must be
            // absolute URIs.
            onImage.Source = new BitmapImage(new System.Uri(onImageName));
            offImage.Source = new BitmapImage(new System.Uri(offImageName));
            if (switchButton.Value)
            {
                switchButton.ImageSwitchButton.Source = onImage.Source;
            }
            else
            {
                switchButton.ImageSwitchButton.Source = offImage.Source;
            }
        }

        private void Switch_Click(object sender, RoutedEventArgs e)
        {
            // The picture is set from Value before it flips. The flip then runs
            // ValueChangedCallBack, which reloads both icons and sets the same picture again.
            if (Value)
            {
                ImageSwitchButton.Source = offImage.Source;
            }
            else
            {
                ImageSwitchButton.Source = onImage.Source;
            }
            Value = !Value;
        }
    }
}
