using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyraVex.Controls;

/// <summary>
/// A TextBox that shows Placeholder in grey while it holds no text.
/// </summary>
public class TextBoxPlaceholder : TextBox
{
    public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register(
        nameof(Placeholder), typeof(string), typeof(TextBoxPlaceholder),
        new PropertyMetadata(string.Empty, (d, _) => ((TextBoxPlaceholder)d).UpdatePlaceholder()));

    private readonly TextBlock _placeholderText = new() { Foreground = Brushes.Gray, Margin = new Thickness(4, 0, 0, 0) };
    private Brush? _background;

    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }

    public TextBoxPlaceholder()
    {
        Loaded += (_, _) => UpdatePlaceholder();
        TextChanged += (_, _) => UpdatePlaceholder();
    }

    /// <summary>
    /// While empty, the background is a picture of the placeholder over the box's own background,
    /// recorded once the box is loaded and its style applies.
    /// </summary>
    private void UpdatePlaceholder()
    {
        if (!IsLoaded)
        {
            return;
        }
        if (_background == null)
        {
            _background = Background ?? Brushes.Transparent;
        }
        _placeholderText.Text = Placeholder;
        _placeholderText.Background = _background;
        Background = string.IsNullOrEmpty(Text)
            ? new VisualBrush(_placeholderText) { AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center, Stretch = Stretch.None }
            : _background;
    }
}
