using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common.Animations
{
    /// <summary>
    /// Builds lists of linear animations of one element, played as one storyboard.
    /// </summary>
    public static class ControlAnimationExtender
    {
        /// <summary>
        /// Starts a list of animations of target. The storyboard begins on containingObject, and
        /// isControllable is handed to Storyboard.Begin.
        /// </summary>
        public static AnimationList CreateAnimationList(FrameworkElement target, FrameworkElement containingObject, bool isControllable)
        {
            return new AnimationList(target, containingObject, isControllable);
        }
    }

    /// <summary>
    /// Animations of one element; each method adds one and returns the list, so calls chain.
    /// </summary>
    public class AnimationList
    {
        #region Fields

        readonly FrameworkElement target;
        readonly FrameworkElement containingObject;
        readonly bool isControllable;
        readonly List<Timeline> animations = new List<Timeline>();

        #endregion // Fields

        #region Constructor

        internal AnimationList(FrameworkElement target, FrameworkElement containingObject, bool isControllable)
        {
            this.target = target;
            this.containingObject = containingObject;
            this.isControllable = isControllable;
        }

        #endregion // Constructor

        #region Animations

        /// <summary>
        /// Moves the margin to the given one. With FillBehavior.Stop the margin is set to it when
        /// the animation ends, so the element stays where it slid to.
        /// </summary>
        public AnimationList LinearMarginSlideTo(double milliseconds, double left, double top, double right, double bottom, FillBehavior fillBehavior)
        {
            Thickness to = new Thickness(left, top, right, bottom);
            ThicknessAnimation animation = new ThicknessAnimation(to, Milliseconds(milliseconds), fillBehavior);
            if (fillBehavior == FillBehavior.Stop)
                animation.Completed += delegate { target.Margin = to; };
            return Add(animation, FrameworkElement.MarginProperty);
        }

        public AnimationList LinearFadeIn(double milliseconds)
        {
            return Add(new DoubleAnimation(1, Milliseconds(milliseconds)), UIElement.OpacityProperty);
        }

        public AnimationList LinearFadeOut(double milliseconds)
        {
            return Add(new DoubleAnimation(0, Milliseconds(milliseconds)), UIElement.OpacityProperty);
        }

        /// <summary>
        /// Changes width and height from their actual values to the given ones; -1 leaves that side
        /// as it is.
        /// </summary>
        public AnimationList LinearSizeSlideTo(double milliseconds, double width, double height)
        {
            if (width != -1)
                Add(new DoubleAnimation(target.ActualWidth, width, Milliseconds(milliseconds)), FrameworkElement.WidthProperty);
            if (height != -1)
                Add(new DoubleAnimation(target.ActualHeight, height, Milliseconds(milliseconds)), FrameworkElement.HeightProperty);
            return this;
        }

        #endregion // Animations

        #region Begin

        /// <summary>
        /// Plays all animations together.
        /// </summary>
        public void Begin()
        {
            Begin(null);
        }

        /// <summary>
        /// Plays all animations together; the callback runs when all have ended.
        /// </summary>
        public void Begin(Action callback)
        {
            Play(false, callback);
        }

        /// <summary>
        /// Plays the animations one after another; the callback runs when the last has ended.
        /// </summary>
        public void BeginSequential(Action callback)
        {
            Play(true, callback);
        }

        private void Play(bool sequential, Action callback)
        {
            Storyboard storyboard = new Storyboard();
            TimeSpan beginTime = TimeSpan.Zero;
            foreach (Timeline animation in animations)
            {
                animation.BeginTime = beginTime;
                if (sequential)
                    beginTime += animation.Duration.TimeSpan;
                storyboard.Children.Add(animation);
            }
            if (callback != null)
                storyboard.Completed += delegate { callback(); };
            storyboard.Begin(containingObject, isControllable);
        }

        private AnimationList Add(Timeline animation, DependencyProperty property)
        {
            Storyboard.SetTarget(animation, target);
            Storyboard.SetTargetProperty(animation, new PropertyPath(property));
            animations.Add(animation);
            return this;
        }

        private static Duration Milliseconds(double milliseconds)
        {
            return new Duration(TimeSpan.FromMilliseconds(milliseconds));
        }

        #endregion // Begin
    }
}
