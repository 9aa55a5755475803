/*
 * A WPF control for one board tile that shows an image and animates hover, click, removal and
 * reappearance. The constructor builds five storyboards once, and the mouse handlers and public
 * methods then start, stop or pause them according to four flags. b_solid gates every mouse
 * reaction, b_frozen blocks new sparkle and pulse animations, and b_selected and b_mousein
 * together decide when the sparkle may stop. The property paths require myGrid's RenderTransform
 * to hold a transform with ScaleX and ScaleY as its first child and one with Angle as its second.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace lianliankan
{
    public partial class ImageButton : UserControl
    {
        public ImageButton()
        {
            // The control starts invisible, and only Appear sets Opacity back to 1.
            Opacity = 0;
            // b_solid stays false while InitializeComponent runs, so any mouse handler reached
            // then returns at once. It is set to true once loading is done.
            b_solid = false;
            this.InitializeComponent();
            imageID = 0;
            b_solid = true;
            b_frozen = false;
            b_selected = false;
            b_mousein = false;
            // Sparkle fades the image from 1 to 0 and back, 500 ms each way, until it is stopped
            // or paused.
            sparkleStory = new Storyboard();
            DoubleAnimation animation1 = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation1, myImage);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation1, new PropertyPath(System.Windows.UIElement.OpacityProperty));
            animation1.RepeatBehavior = RepeatBehavior.Forever;
            animation1.AutoReverse = true;
            sparkleStory.Children.Add(animation1);

            // One 360-degree turn of the tile in 500 ms, started together with vanishStory in
            // Disappear.
            rotateStory = new Storyboard();
            DoubleAnimation animation2 = new DoubleAnimation();
            animation2.From = 0;
            animation2.To = 360;
            animation2.Duration = new Duration(TimeSpan.FromMilliseconds(500));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation2, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation2, new PropertyPath("RenderTransform.Children[1].Angle"));
            rotateStory.Children.Add(animation2);

            resizeStory = new Storyboard();
            // Scale runs 1, 1.2, 1, 1.2, 1 at 0, 50, 100, 150 and 200 ms, giving two quick pulses.
            // animation4 repeats the same frames on ScaleY so the tile grows evenly.
            DoubleAnimationUsingKeyFrames animation3 = new DoubleAnimationUsingKeyFrames();
            animation3.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            animation3.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromPercent(0.0)));
            animation3.KeyFrames.Add(new LinearDoubleKeyFrame(1.2, KeyTime.FromPercent(0.25)));
            animation3.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromPercent(0.50)));
            animation3.KeyFrames.Add(new LinearDoubleKeyFrame(1.2, KeyTime.FromPercent(0.75)));
            animation3.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromPercent(1.00)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation3, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation3, new PropertyPath("RenderTransform.Children[0].ScaleX"));
            DoubleAnimationUsingKeyFrames animation4 = new DoubleAnimationUsingKeyFrames();
            animation4.Duration = new Duration(TimeSpan.FromMilliseconds(200));
            animation4.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromPercent(0.0)));
            animation4.KeyFrames.Add(new LinearDoubleKeyFrame(1.2, KeyTime.FromPercent(0.25)));
            animation4.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromPercent(0.50)));
            animation4.KeyFrames.Add(new LinearDoubleKeyFrame(1.2, KeyTime.FromPercent(0.75)));
            animation4.KeyFrames.Add(new LinearDoubleKeyFrame(1, KeyTime.FromPercent(1.00)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation4, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation4, new PropertyPath("RenderTransform.Children[0].ScaleY"));
            resizeStory.Children.Add(animation3);
            resizeStory.Children.Add(animation4);

            // Fades and shrinks the tile to nothing in 500 ms. A storyboard holds its end values
            // by default, so the tile stays hidden until another storyboard takes over these
            // properties.
            vanishStory = new Storyboard();
            DoubleAnimation animation5 = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation5, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation5, new PropertyPath("Opacity"));
            DoubleAnimation animation6 = new DoubleAnimation(1.0, 0.0, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation6, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation6, new PropertyPath("RenderTransform.Children[0].ScaleX"));
            DoubleAnimation animation7 = new DoubleAnimation(1.0, 0.0, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation7, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation7, new PropertyPath("RenderTransform.Children[0].ScaleY"));
            vanishStory.Children.Add(animation5);
            vanishStory.Children.Add(animation6);
            vanishStory.Children.Add(animation7);

            appearStory = new Storyboard();
            // The variables now hold new animation objects, and the ones already added to
            // vanishStory stay unchanged. appearStory is vanishStory reversed, plus one full spin.
            animation5 = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation5, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation5, new PropertyPath("Opacity"));
            animation6 = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation6, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation6, new PropertyPath("RenderTransform.Children[0].ScaleX"));
            animation7 = new DoubleAnimation(0.0, 1.0, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation7, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation7, new PropertyPath("RenderTransform.Children[0].ScaleY"));
            DoubleAnimation animation8 = new DoubleAnimation(0.0, 360.0, new Duration(TimeSpan.FromMilliseconds(500)));
            System.Windows.Media.Animation.Storyboard.SetTarget(animation8, myGrid);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(
                animation8, new PropertyPath("RenderTransform.Children[1].Angle"));
            appearStory.Children.Add(animation5);
            appearStory.Children.Add(animation6);
            appearStory.Children.Add(animation7);
            appearStory.Children.Add(animation8);
        }

        public int imageID;
        //image id to decide picture
        public bool b_solid;
        //solid as object
        public bool b_selected;
        //if it is selected
        public bool b_mousein;
        //mouse is in
        public bool b_frozen;
        //if it's frozen

        public Storyboard sparkleStory;
        public Storyboard rotateStory;
        public Storyboard resizeStory;
        public Storyboard vanishStory;
        public Storyboard appearStory;

        private void myGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on a vanished tile does nothing, and a frozen tile does not pulse.
            if (!b_solid) return;
            if (!b_frozen) resizeStory.Begin();
        }

        private void myGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover flag is set before the solid check, so Deselect sees the real pointer
            // state even for vanished tiles.
            b_mousein = true;
            if (!b_solid) return;
            if (!b_frozen) sparkleStory.Begin();
            // Raising the z-index draws the hovered tile above its neighbors, which the 1.2 click
            // scale can overlap. MouseLeave lowers it by the same 10.
            Panel.SetZIndex(this, Panel.GetZIndex(this) + 10);
        }

        private void myGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            b_mousein = false;
            if (!b_solid) return;
            // A selected tile keeps sparkling after the pointer leaves, and a frozen tile keeps
            // its paused sparkle.
            if (!b_selected && !b_frozen)
            {
                sparkleStory.Stop();
            }
            Panel.SetZIndex(this, Panel.GetZIndex(this) - 10);
        }

        public void setImage(Uri imagePath)
        {
            BitmapImage img = new BitmapImage();
            // BitmapImage accepts UriSource only between BeginInit and EndInit.
            img.BeginInit();
            img.UriSource = imagePath;
            img.EndInit();
            myImage.Source = img;
        }

        /// <summary>
        /// Assigns a bitmap that is already built, so several tiles can share one image object.
        /// </summary>
        public void setImage(BitmapImage img)
        {
            myImage.Source = img;
        }

        public void Deselect()
        {
            if (b_selected)
            {
                b_selected = false;
                // The sparkle continues while the pointer is still over the tile or the tile is
                // frozen, the same rule MouseLeave uses.
                if (! b_mousein && ! b_frozen)
                {
                    sparkleStory.Stop();
                }
            }
        }

        public void Appear()
        {
            b_solid = true;
            // Undoes the zero opacity set in the constructor. appearStory then grows myGrid from
            // scale 0 and opacity 0 back to 1 with a spin, taking over the values that vanishStory
            // left at 0.
            this.Opacity = 1;
            appearStory.Begin();
        }

        public void Disappear()
        {
            // Deselect runs while the tile is still marked solid. Sparkle and pulse are then
            // stopped whatever the hover or frozen state, so only the spin and the fade play.
            Deselect();
            b_solid = false;
            b_selected = false;
            sparkleStory.Stop();
            resizeStory.Stop();

            rotateStory.Begin();
            vanishStory.Begin();
        }

        public void setFrozen()
        {
            b_frozen = true;
            // Pausing holds each animation at its current value, and appearStory is not paused.
            // With b_frozen set, the handlers start no sparkle or pulse, and Deselect and
            // MouseLeave leave the sparkle in place.
            sparkleStory.Pause();
            resizeStory.Pause();
            rotateStory.Pause();
            vanishStory.Pause();
        }
    }
}
