/*
 * Drives a three-step onboarding carousel: a Next button and a jump-to-last button each slide and
 * fade the outgoing page out while the incoming one slides in, select the new tab, and move a
 * small indicator. isLastSlide links the two handlers, so once the last slide is reached the
 * following Next click runs the view model's log-in command. sliderTargetMargin records where the
 * indicator is headed, so AnimateSliderMargin steps from the intended position rather than the
 * animated one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CyraVex.ViewModel;

#pragma warning disable CS8600, CS8602, CS8603, CS8625

namespace CyraVex.View;

public partial class OnboardingView : Page
{
    /// <summary>
    /// Set when the last slide is shown, by either handler, and cleared after the following Next
    /// click has run the log-in command.
    /// </summary>
    private bool isLastSlide = false;
    /// <summary>
    /// Where the indicator's last animation ends, so a click during it steps on from there.
    /// </summary>
    private Thickness sliderTargetMargin = new Thickness(0);
    public OnboardingView() => InitializeComponent();

    private void NextButton_Click(object sender, RoutedEventArgs e)
    {
        // Wraps around, so with three items and index 2 selected, (2 + 1) % 3 gives 0.
        int nextIndex = (carouselTabControl.SelectedIndex + 1) % carouselTabControl.Items.Count;
        var currentContent = carouselTabControl.SelectedContent as UserControl;
        UserControl nextContent = null;

        // The cast is on the TabItem, not its content, so the UserControl is read from that item's
        // Content.
        var nextItem = carouselTabControl.Items[nextIndex] as TabItem;
        if (nextItem != null)
        {
            nextContent = nextItem.Content as UserControl;
        }

        // Animate out
        var slideOutAnimation = new ThicknessAnimation
        {
            From = new Thickness(0),
            To = new Thickness(-currentContent!.ActualWidth, 0, 0, 0),
            Duration = TimeSpan.FromSeconds(0.15)
        };
        // No FillBehavior is set on the margin animations, so each keeps its end value; the
        // outgoing page stays shifted left by its own width after the slide.
        currentContent.BeginAnimation(FrameworkElement.MarginProperty, slideOutAnimation);

        // Prepare for animate in
        nextContent!.Margin = new Thickness(carouselTabControl.ActualWidth, 0, 0, 0);

        // Animate in
        var slideInAnimation = new ThicknessAnimation
        {
            From = new Thickness(carouselTabControl.ActualWidth, 0, 0, 0),
            To = new Thickness(0),
            Duration = TimeSpan.FromSeconds(0.15)
        };
        // Starts at the carousel's full width, so the incoming page enters from the right edge
        // while the outgoing one leaves on the left.
        nextContent.BeginAnimation(FrameworkElement.MarginProperty, slideInAnimation);

        // FillBehavior.Stop returns opacity to its base value when the animation ends, so the
        // fades show only during the 0.15 second transition.
        var fadeOutAnimation = new DoubleAnimation
        {
            From = 1,
            To = 0,
            Duration = new Duration(TimeSpan.FromSeconds(0.15)),
            FillBehavior = FillBehavior.Stop
        };
        currentContent.BeginAnimation(UIElement.OpacityProperty, fadeOutAnimation);

        var fadeInAnimation = new DoubleAnimation
        {
            From = 0,
            To = 1,
            Duration = new Duration(TimeSpan.FromSeconds(0.15)),
            FillBehavior = FillBehavior.Stop
        };
        nextContent.BeginAnimation(UIElement.OpacityProperty, fadeInAnimation);

        // Change the selected index
        carouselTabControl.SelectedIndex = nextIndex;

        // Check if next index is the last item
        if (nextIndex == carouselTabControl.Items.Count - 1)
        {
            // Marks that the following Next click should leave the carousel, and relabels the
            // button to say so.
            isLastSlide = true;
            ((Button)sender).Content = FindResource("testnet_GetStarted");
            skipBtn.Visibility = Visibility.Collapsed;
        }
        else if (isLastSlide)
        {
            // Reached when Next is clicked on the last slide: nextIndex has wrapped to 0, so the
            // carousel animates back to the first slide before the command runs.
            Button button = (Button)sender;

            if (DataContext is OnboadrdingViewModel viewModel)
            {
                // The command is attached to the button and run at once, so the button keeps that
                // command after this click.
                button.Command = viewModel.ToLogInViewCommand;
                button.Command?.Execute(null);
            }
            isLastSlide = false;
        }

        // On the wrap-around click the indicator target is already 60, so the indicator stays put.
        AnimateSliderMargin(false);
    }

    private void LastButton_Click(object sender, RoutedEventArgs e)
    {
        // Returns early when the last slide is already selected, so no animation replays and the
        // indicator is not touched.
        int lastIndex = carouselTabControl.Items.Count - 1;
        if (lastIndex == this.carouselTabControl.SelectedIndex)
        {
            return;
        }
        var currentContent = carouselTabControl.SelectedContent as UserControl;
        UserControl lastContent = null;

        var lastItem = carouselTabControl.Items[lastIndex] as TabItem;
        if (lastItem != null)
        {
            lastContent = lastItem.Content as UserControl;
        }

        // Animate out
        var slideOutAnimation = new ThicknessAnimation
        {
            From = new Thickness(0),
            To = new Thickness(-currentContent!.ActualWidth, 0, 0, 0),
            Duration = TimeSpan.FromSeconds(0.15)
        };
        currentContent.BeginAnimation(FrameworkElement.MarginProperty, slideOutAnimation);

        // Prepare for animate in
        lastContent!.Margin = new Thickness(carouselTabControl.ActualWidth, 0, 0, 0);

        // Animate in
        var slideInAnimation = new ThicknessAnimation
        {
            From = new Thickness(carouselTabControl.ActualWidth, 0, 0, 0),
            To = new Thickness(0),
            Duration = TimeSpan.FromSeconds(0.15)
        };
        lastContent.BeginAnimation(FrameworkElement.MarginProperty, slideInAnimation);

        var fadeOutAnimation = new DoubleAnimation
        {
            From = 1,
            To = 0,
            Duration = new Duration(TimeSpan.FromSeconds(0.15)),
            FillBehavior = FillBehavior.Stop
        };
        currentContent.BeginAnimation(UIElement.OpacityProperty, fadeOutAnimation);

        var fadeInAnimation = new DoubleAnimation
        {
            From = 0,
            To = 1,
            Duration = new Duration(TimeSpan.FromSeconds(0.15)),
            FillBehavior = FillBehavior.Stop
        };
        lastContent.BeginAnimation(UIElement.OpacityProperty, fadeInAnimation);

        // Change the selected index to the last item
        carouselTabControl.SelectedIndex = lastIndex;
        isLastSlide = true;
        // Sets the same label and state as NextButton_Click does on reaching the last slide,
        // through nextBtn since sender here is a different button.
        nextBtn.Content = FindResource("testnet_GetStarted");
        skipBtn.Visibility = Visibility.Collapsed;

        // Jumps the indicator straight to 60, whatever its step.
        AnimateSliderMargin(toLastFrame: true);
    }
    /// <summary>
    /// Steps the indicator through three positions, 0, 30 and 60, one per click; once bound for 60
    /// it stays.
    /// </summary>
    private void AnimateSliderMargin(bool toLastFrame = false)
    {
        // Reading Margin during a running animation gives the animated value, so a new animation
        // starts from where the indicator currently sits.
        var currentMargin = sliderVer2.Margin;
        Thickness targetMargin;

        if (toLastFrame)
        {
            // Fixed target margin for last frame
            targetMargin = new Thickness(60, 0, 0, 0);
        }
        else if (sliderTargetMargin == new Thickness(0))
        {
            // Compared with the last target, not the animated margin, so a quick second click
            // still advances the indicator.
            targetMargin = new Thickness(30, 0, 0, 0);
        }
        else if (sliderTargetMargin == new Thickness(30, 0, 0, 0))
        {
            // Second step; after this the target is 60 and later non-final calls return without
            // animating.
            targetMargin = new Thickness(60, 0, 0, 0);
        }
        else
        {
            // No animation if the margin is already the last frame
            return;
        }

        // Stored before the animation begins, so a click arriving mid-animation compares against
        // this target.
        sliderTargetMargin = targetMargin;
        var animation = new ThicknessAnimation
        {
            From = currentMargin,
            To = targetMargin,
            Duration = new Duration(TimeSpan.FromSeconds(0.15))
        };

        // The storyboard locates sliderVer2 through these attached settings; without them Begin
        // has no element to animate.
        Storyboard.SetTarget(animation, sliderVer2);
        Storyboard.SetTargetProperty(animation, new PropertyPath(FrameworkElement.MarginProperty));

        var storyboard = new Storyboard();
        storyboard.Children.Add(animation);
        storyboard.Begin();
    }
}
