// Stand-in for the ColorPicker library's colour dialog (no package registry serves it): a small WPF dialog
// with the members SetupViewModel calls, where the user sets a colour by its red, green and blue.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorPicker
{
    public class ColorDialog : Window
    {
        public readonly ColorCanvas colorPicker = new ColorCanvas();

        public ColorDialog(string hexcode)
        {
            Title = "Color";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            Button ok = new Button { Content = "OK", MinWidth = 80, Margin = new Thickness(4), IsDefault = true };
            ok.Click += (sender, e) => DialogResult = true;
            Button cancel = new Button { Content = "Cancel", MinWidth = 80, Margin = new Thickness(4), IsCancel = true };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel content = new StackPanel { Margin = new Thickness(12) };
            content.Children.Add(colorPicker);
            content.Children.Add(buttons);
            Content = content;
            SetStartingHexcode(hexcode);
        }

        // "rrggbb", as the settings keep a colour
        public void SetStartingHexcode(string hexcode)
        {
            colorPicker.SelectedColor = (Color)ColorConverter.ConvertFromString("#" + hexcode);
        }

        public void SetStartingPosition(int left, int top)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = left;
            Top = top;
        }
    }

    /// <summary>
    /// Three sliders for red, green and blue over a swatch of the colour
    /// </summary>
    public class ColorCanvas : StackPanel
    {
        private readonly Slider[] channels = new Slider[3];
        private readonly Border swatch = new Border { Height = 40, Margin = new Thickness(0, 0, 0, 8) };

        public ColorCanvas()
        {
            Children.Add(swatch);
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = new Slider { Minimum = 0, Maximum = 255, Width = 256, IsSnapToTickEnabled = true, TickFrequency = 1 };
                channels[i].ValueChanged += (sender, e) => swatch.Background = new SolidColorBrush(SelectedColor);
                Children.Add(new Label { Content = new[] { "Red", "Green", "Blue" }[i] });
                Children.Add(channels[i]);
            }
        }

        public Color SelectedColor
        {
            get { return Color.FromRgb((byte)channels[0].Value, (byte)channels[1].Value, (byte)channels[2].Value); }
            set
            {
                channels[0].Value = value.R;
                channels[1].Value = value.G;
                channels[2].Value = value.B;
            }
        }
    }
}
