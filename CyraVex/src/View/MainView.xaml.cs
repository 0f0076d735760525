/*
 * Code-behind for a WPF page that runs its animations and keeps a few toggle buttons consistent.
 * On Loaded, one storyboard moves the ellipse and image into place and fades the controls in. When
 * the data context becomes a MainViewModelv2, the page hands it a callback that picks opacity and
 * colour animations from its ProxyState. Server selection and favourite toggles go to that view
 * model, and the progress bar handler restyles traffic_pb directly. The from_/to_ colour fields
 * and the single _colorBrush are shared by the constructor and every colour animation.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using CyraVex.Classes;
using CyraVex.Controls;
using CyraVex.Models;
using CyraVex.Models.Enums;
using CyraVex.ViewModel;

namespace CyraVex.View;

/// <summary>
/// Interaction logic for MainView.xaml
/// </summary>
public partial class MainView : Page
{
    /// <summary>
    /// The from_ bytes give the starting ARGB colour of El's fill and the to_ bytes the opaque
    /// colour it animates to; AnimColorBrush swaps the two ends when reversing.
    /// </summary>
    private byte from_a = 60;
    private byte from_r = 255;
    private byte from_g = 255;
    private byte from_b = 255;
    private byte to_r = 52;
    private byte to_g = 233;
    private byte to_b = 146;
    /// <summary>
    /// One brush is reused for every colour animation, so a new animation on its ColorProperty
    /// replaces the running one rather than piling up brushes; it only becomes El's fill on the
    /// first state change.
    /// </summary>
    private SolidColorBrush _colorBrush = new SolidColorBrush();

    public MainView()
    {
        InitializeComponent();
        // FreeBtn starts checked so one of the Free/Premium pair is selected from the start; its
        // Checked handler clears PremiumBtn.
        FreeBtn.IsChecked = true;
        DataContextChanged += MainView_DataContextChanged;
        // The intro waits for Loaded because the storyboard targets named elements that must
        // already be in the visual tree.
        Loaded += (_, _) => FirstAnimationApp();
        // A separate brush with the starting colour, so El shows that colour until AnimColorBrush
        // swaps in _colorBrush.
        El.Fill = new SolidColorBrush(Color.FromArgb(from_a, from_r, from_g, from_b));
    }

    private void MainView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The as cast yields null for a cleared context or any other type, and then nothing is
        // wired.
        var vm = DataContext as MainViewModelv2;
        if (vm != null)
        {
            cpb.ValueChanged +=  vm.CircularProgressBar_ValueChanged;
            // The view model calls this to make the view reflect ProxyState; any state other than
            // Connected, Disconnected or Failed matches no case and animates nothing.
            vm.AnimationAction = () =>
            {
                switch (vm.ProxyState)
                {
                    case ProxyState.Connected:
                    {
                        // On connect the ellipse fades out over 0.75 s while El's colour runs
                        // forward; on Disconnected or Failed it fades back in over 1.5 s and the
                        // colour runs in reverse.
                        AnimChangeEllipseOpacity(1, 0, 0.75);
                        AnimColorBrush();
                        break;
                    }
                    case ProxyState.Disconnected or ProxyState.Failed:
                    {
                        AnimChangeEllipseOpacity(0, 1, 1.5);
                        AnimColorBrush(true);
                        break;
                    }
                }
            };
        }
    }

    private void AnimChangeEllipseOpacity(double from, double to, double duration)
    {
        // BeginInvoke queues the work on the element's dispatcher, so the callback can be raised
        // from any thread and the caller does not wait for the animation.
        Dispatcher.BeginInvoke(() =>
        {
            // HoldEnd keeps the final opacity after the run; without it the ellipse would snap
            // back to its base opacity.
            var transparency = new DoubleAnimation
            {
                To = to,
                From = from,
                Duration = TimeSpan.FromSeconds(duration),
                FillBehavior = FillBehavior.HoldEnd,
            };
            ellipse.BeginAnimation(OpacityProperty, transparency);
        });
    }

    private void AnimColorBrush(bool reverse = false)
    {
        Dispatcher.BeginInvoke(() =>
        {
            El.Fill = _colorBrush;
            // FromRgb gives alpha 255, so forward runs from (60,255,255,255) to (255,52,233,146)
            // in ARGB order and reverse swaps them, taking alpha back to 60 as well.
            var colorsA = reverse ? Color.FromRgb(to_r, to_g, to_b) : Color.FromArgb(from_a, from_r, from_g, from_b);
            var colorsB = reverse ? Color.FromArgb(from_a, from_r, from_g, from_b) : Color.FromRgb(to_r, to_g, to_b);
            var animationDuration = TimeSpan.FromSeconds(3);
            // BackEase with EaseInOut pulls slightly back past each end of the 3 s run before
            // settling, with amplitude 0.3 keeping the overshoot small.
            var colorsAnimation = new ColorAnimation
            {
                From = colorsA,
                To = colorsB, 
                Duration = animationDuration,
                EasingFunction = new BackEase { Amplitude = 0.3, EasingMode = EasingMode.EaseInOut },
            };
            // From is set explicitly, so a new call restarts at that end colour even if the
            // previous animation was midway.
            _colorBrush.BeginAnimation(SolidColorBrush.ColorProperty, colorsAnimation);
        });
    }

    /// <summary>
    /// All eleven timelines share one storyboard started once: the margin moves run from 1 s to 2.5
    /// s, and the fades run from 2 s to 3 s, so the controls begin appearing before the movement
    /// ends.
    /// </summary>
    private void FirstAnimationApp()
    {
        // Only the top margin changes: the ellipse moves down 23 (300 to 323) and the image moves
        // up 355 (420 to 65), while left margins stay at 62 and 126.
        var moveEllipseTop = new ThicknessAnimation
        {
            From = new Thickness(62, 300, 0, 0),
            To = new Thickness(62, 323, 0, 0),
            BeginTime = TimeSpan.FromSeconds(1),
            Duration = TimeSpan.FromSeconds(1.5),
            FillBehavior = FillBehavior.HoldEnd,
        };
        var moveImage = new ThicknessAnimation
        {
            From = new Thickness(126, 420, 0, 0),
            To = new Thickness(126, 65, 0, 0),
            BeginTime = TimeSpan.FromSeconds(1),
            Duration = TimeSpan.FromSeconds(1.5),
            FillBehavior = FillBehavior.HoldEnd,
        };
        // CurrentState, currentVersion and supportChat fade only to 0.5 opacity, leaving them
        // dimmer than the other controls, which reach 1.
        var visibilityCurrentState = new DoubleAnimation
        {
            To = 0.5,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilityConnectToVPN = new DoubleAnimation
        {
            To = 1,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilityCurrentVersion = new DoubleAnimation
        {
            To = 0.5,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilitySupportChat = new DoubleAnimation
        {
            To = 0.5,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilityShareBtn = new DoubleAnimation
        {
            To = 1,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilityMenuBtn = new DoubleAnimation
        {
            To = 1,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilityServerBtn = new DoubleAnimation
        {
            To = 1,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilityTime = new DoubleAnimation
        {
            To = 1,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        var visibilityTimeValue = new DoubleAnimation
        {
            To = 1,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(2),
            Duration = TimeSpan.FromSeconds(1),
            FillBehavior = FillBehavior.HoldEnd
        };
        // The timelines are built in code, so each needs an element target and a property path
        // before the storyboard can resolve it.
        Storyboard.SetTarget(moveEllipseTop, ellipse);
        Storyboard.SetTarget(moveImage, im_VPNS);
        Storyboard.SetTarget(visibilityCurrentState, CurrentState);
        Storyboard.SetTarget(visibilityConnectToVPN, ConnectBtn);
        Storyboard.SetTarget(visibilityCurrentVersion, currentVersion);
        Storyboard.SetTarget(visibilitySupportChat, supportChat);
        Storyboard.SetTarget(visibilityShareBtn, shareBtn);
        Storyboard.SetTarget(visibilityMenuBtn, Tg_Btn);
        Storyboard.SetTarget(visibilityServerBtn, Server_Btn);
        Storyboard.SetTarget(visibilityTime, ConnectTime_txt);
        Storyboard.SetTarget(visibilityTimeValue, ConnectTimeValue_txt);
        Storyboard.SetTargetProperty(moveImage, new PropertyPath("Margin"));
        Storyboard.SetTargetProperty(moveEllipseTop, new PropertyPath("Margin"));
        Storyboard.SetTargetProperty(visibilityCurrentState, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilityConnectToVPN, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilityCurrentVersion, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilitySupportChat, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilityShareBtn, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilityMenuBtn, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilityServerBtn, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilityTime, new PropertyPath("Opacity"));
        Storyboard.SetTargetProperty(visibilityTimeValue, new PropertyPath("Opacity"));
        // With HoldEnd on every child, final margins and opacities persist after the storyboard
        // completes instead of returning to their markup values.
        Storyboard story = new Storyboard();
        story.Children = new TimelineCollection
        {
            moveEllipseTop,
            moveImage,
            visibilityCurrentState,
            visibilityConnectToVPN,
            visibilityCurrentVersion,
            visibilitySupportChat,
            visibilityShareBtn,
            visibilityMenuBtn,
            visibilityServerBtn,
            visibilityTime,
            visibilityTimeValue
        };
        story.Begin();
    }

    private void ServersList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is MainViewModelv2 vm)
        {
            // Only a single newly added ServerViewModel is acted on; pure deselections (empty
            // AddedItems), multi-item changes and other item types are ignored.
            if (e.AddedItems.Count == 1)
            {
                if (e.AddedItems[0] != null)
                {
                    if (e.AddedItems[0] is ServerViewModel item)
                    {
                        vm.SelectedServer = item;
                        vm.ReconnectIfNeededAsync();
                    }
                }
            }
        }
    }

    private void shareBtn_Click(object sender, RoutedEventArgs e)
    {
        // The fixed text goes to the clipboard first; the notice animation then confirms the copy.
        Clipboard.SetDataObject("https://vpn-app.example/");
        // notificationContainer grows from 0 to 30 in 0.2 s and stays open; the collapse starts at
        // 3 s and returns it to 0 by 3.2 s.
        DoubleAnimation expandNotice = new DoubleAnimation
        {
            To = 30,
            From = 0,
            BeginTime = TimeSpan.FromSeconds(0),
            Duration = TimeSpan.FromSeconds(0.2),
            FillBehavior = FillBehavior.HoldEnd
            
        };
        DoubleAnimation collapseNotice = new DoubleAnimation
        {
            To = 0,
            From = 30,
            BeginTime = TimeSpan.FromSeconds(3),
            Duration = TimeSpan.FromSeconds(0.2),
            FillBehavior = FillBehavior.HoldEnd
        };
        Storyboard.SetTarget(expandNotice, notificationContainer);
        Storyboard.SetTarget(collapseNotice, notificationContainer);
        Storyboard.SetTargetProperty(expandNotice, new PropertyPath("Height"));
        Storyboard.SetTargetProperty(collapseNotice, new PropertyPath("Height"));
        Storyboard story = new Storyboard();
        story.Children = new TimelineCollection
        {
            expandNotice,
            collapseNotice,
        };
        story.Begin();
    }

    private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
    {
        // MainGrid is dimmed to 0.95 while the toggle is checked and restored to 1 here.
        MainGrid.Opacity = 1;
    }

    private void ToggleButton_Checked(object sender, RoutedEventArgs e)
    {
        MainGrid.Opacity = 0.95;
    }

    private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // The preview event tunnels before child controls handle the press, so any left press in
        // the grid unchecks Tg_Btn.
        Tg_Btn.IsChecked = false;
    }

    private void HideServerBtn_Click(object sender, RoutedEventArgs e)
    {
        // Unchecks Server_Btn from a separate button.
        Server_Btn.IsChecked = false;
    }

    private void PremiumBtn_Checked(object sender, RoutedEventArgs e)
    {
        // The Free/Premium pair acts like radio buttons. Checking Premium sets Free to false,
        // which fires FreeBtn_Unchecked; that handler sees Premium is true and leaves it alone.
        FreeBtn.IsChecked = false;
    }

    private void PremiumBtn_Unchecked(object sender, RoutedEventArgs e)
    {
        // If the user unchecks the active button directly, the other is rechecked, so the pair is
        // never both clear.
        if (FreeBtn.IsChecked is null or false)
        {
            FreeBtn.IsChecked = true;
        }
    }

    private void FreeBtn_Checked(object sender, RoutedEventArgs e)
    {
        PremiumBtn.IsChecked = false;
    }

    private void FreeBtn_Unchecked(object sender, RoutedEventArgs e)
    {
        if (PremiumBtn.IsChecked is null or false)
        {
            PremiumBtn.IsChecked = true;
        }
    }

    private void FavoriteBtn_Checked(object sender, RoutedEventArgs e)
    {
        // The server comes from the toggle's own DataContext; its IsFavorite flag is set before
        // the view model's favourite handling runs.
        if (DataContext is MainViewModelv2 vm)
        {
            if (sender is ToggleButton btn)
            {
                if (btn.DataContext is ServerViewModel server)
                {                    
                    server.IsFavorite = true;
                    vm.AddToFavorite(server);
                }
            }
        }
    }

    private void FavoriteBtn_Unchecked(object sender, RoutedEventArgs e)
    {
        if (DataContext is MainViewModelv2 vm)
        {
            if (sender is ToggleButton btn)
            {
                if (btn.DataContext is ServerViewModel server)
                {
                    server.IsFavorite = false;
                    vm.RemoveFromFavorite(server);
                }
            }
        }
    }

    private void ProgressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        ProgressBar progressBar = (ProgressBar)sender;
        // Example: Value 30 of Maximum 50 gives 60 percent and the first gradient, while 15 of 50
        // gives 30 percent and the second. With Maximum 0, a Value of 0 gives NaN, which fails the
        // comparison and takes the second gradient.
        double percentValue = (progressBar.Value / progressBar.Maximum) * 100;
        if (percentValue >= 40d)
        {
            // Both branches restyle traffic_pb rather than the sender and build a new brush on
            // every value change.
            traffic_pb.Background = new LinearGradientBrush(new GradientStopCollection()
            {
                new GradientStop((Color) ColorConverter.ConvertFromString("#34E992"), 0.0),
                new GradientStop((Color) ColorConverter.ConvertFromString("#24E4EF"), 0.390625),
                new GradientStop((Color) ColorConverter.ConvertFromString("#34E992"), 0.744792),
                new GradientStop((Color) ColorConverter.ConvertFromString("#9FEDED"), 1.0),
            });
        }
        else
        {
            traffic_pb.Background = new LinearGradientBrush(new GradientStopCollection()
            {
                new GradientStop((Color) ColorConverter.ConvertFromString("#FF3F15"), 0.0),
                new GradientStop((Color) ColorConverter.ConvertFromString("#FF8515"), 0.5),
                new GradientStop((Color) ColorConverter.ConvertFromString("#FFD600"), 0.942708)
            });
        }
    }

}
