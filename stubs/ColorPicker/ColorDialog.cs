// Stand-in for the ColorPicker library, which is not served here: the small colour dialog that
// SetupViewModel opens, with the members it calls. Red, green and blue sliders set the colour.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ColorPicker
{
    /// <summary>
    /// Red, green and blue sliders, with a swatch and the hex code of the colour they make.
    /// </summary>
    public class ColorPickerControl : StackPanel
    {
        private readonly Slider[] sliders = new Slider[3];
        private readonly Border swatch = new Border { Height = 40, Margin = new Thickness(4) };
        private readonly TextBlock hexcode = new TextBlock { Margin = new Thickness(4) };

        public ColorPickerControl()
        {
            Children.Add(swatch);
            Children.Add(hexcode);
            string[] names = { "Red", "Green", "Blue" };
            for (int i = 0; i < sliders.Length; i++)
            {
                Children.Add(new TextBlock { Text = names[i], Margin = new Thickness(4, 4, 4, 0) });
                sliders[i] = new Slider { Maximum = 255, TickFrequency = 1, IsSnapToTickEnabled = true, Margin = new Thickness(4) };
                Children.Add(sliders[i]);
            }
            foreach (Slider slider in sliders)
                slider.ValueChanged += (sender, e) => ShowColor();
            ShowColor();
        }

        public Color SelectedColor
        {
            get { return Color.FromRgb((byte)sliders[0].Value, (byte)sliders[1].Value, (byte)sliders[2].Value); }
            internal set { sliders[0].Value = value.R; sliders[1].Value = value.G; sliders[2].Value = value.B; }
        }

        private void ShowColor()
        {
            Color color = SelectedColor;
            swatch.Background = new SolidColorBrush(color);
            hexcode.Text = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }
    }

    public class ColorDialog : Window
    {
        public readonly ColorPickerControl colorPicker = new ColorPickerControl();

        public ColorDialog(string hexcode)
        {
            Title = "Color";
            Width = 300;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;

            Button ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            ok.Click += (sender, e) => DialogResult = true;
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Width = 80, Margin = new Thickness(4) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel content = new StackPanel();
            content.Children.Add(colorPicker);
            content.Children.Add(buttons);
            Content = content;

            SetStartingHexcode(hexcode);
        }

        /// <summary>
        /// Starts the sliders at a colour given as RRGGBB (with or without '#').
        /// </summary>
        public void SetStartingHexcode(string hexcode)
        {
            colorPicker.SelectedColor = (Color)ColorConverter.ConvertFromString("#" + hexcode.TrimStart('#'));
        }

        public void SetStartingPosition(int left, int top)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = left;
            Top = top;
        }
    }
}
