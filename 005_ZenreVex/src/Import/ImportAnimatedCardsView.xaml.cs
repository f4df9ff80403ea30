/*
 * Runs a stacked-card animation for the import screen. Card and shadow images are built in code,
 * appended to RootGrid and slid with TranslateTransform animations as the ImportViewModel raises
 * its stage events. Cards are looked up by their position in RootGrid, so each handler relies on
 * the child order left by the stage before it. MoveCard appends a card and then its shadow, and
 * AddShadow appends a ground shadow. OnLightImportStarted and OnBuildStatsStarted clear the grid
 * and start over, while the other handlers build on what is already there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Linq;
using System.Windows.Media.Imaging;
using Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Логика взаимодействия для ImportAnimatedCardsView.xaml
    /// </summary>
    public partial class ImportAnimatedCardsView : UserControl
    {
        /// <summary>
        /// Base length of each animation in milliseconds. Lift-offs and fade-ins use half of it,
        /// 250 ms.
        /// </summary>
        private int durationMs = 500;
        
        public ImportAnimatedCardsView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Direct cast: a DataContext of any other type throws InvalidCastException here.
            var vm = (ImportViewModel)DataContext;
            vm.FirstLightImportStarted += OnFirstLightImportStarted;
            vm.NotFirstLightImportStarted += OnLightImportStarted;
            vm.BuildStatsAfterLightImportStarted += OnBuildStatsAfterLightImportStarted;
            vm.BuildStatsWithoutLightImportStarted += OnBuildStatsStarted;

            if (vm.IsDatabaseEmpty)
            {
                // Order matters: the ground shadow becomes child 0, card3 and its shadow become 1
                // and 2, card2 becomes 3 and 4, and card1 becomes 5 and 6. Later handlers use
                // exactly these positions. Card1 is added last, so it gets the highest z-index and
                // lies on top.
                var shadow = AddShadow();
                var transform3 = MoveCard(3);
                var transform2 = MoveCard(2);
                var transform1 = MoveCard(1);
                // Card1's landing drives the next step. After its 500 ms drop, card1 lifts to
                // (-50,-160) and card2 to (-25,-80) in 250 ms, fanning the stack out, and the
                // shadows at children 2 and 4 (cards 3 and 2) fade in.
                AnimateY(0, transform1, EasingMode.EaseOut, durationMs, () =>
                {
                    AnimateY(-160, transform1, EasingMode.EaseInOut, durationMs / 2);
                    AnimateX(-50, transform1, EasingMode.EaseInOut, durationMs / 2);
                    AnimateY(-80, transform2, EasingMode.EaseInOut, durationMs / 2);
                    AnimateX(-25, transform2, EasingMode.EaseInOut, durationMs / 2);
                    GetShadow(2).AnimateOpacity(1, durationMs / 2, new ExponentialEase { EasingMode = EasingMode.EaseInOut }, FillBehavior.HoldEnd, delayMs: 0);
                    GetShadow(4).AnimateOpacity(1, durationMs / 2, new ExponentialEase { EasingMode = EasingMode.EaseInOut }, FillBehavior.HoldEnd, delayMs: 0);
                });
                // Cards 2 and 3 fall at the same time as card1 but chain nothing.
                AnimateY(0, transform2, EasingMode.EaseOut, durationMs);
                AnimateY(0, transform3, EasingMode.EaseOut, durationMs);
                // The ground shadow fades in during the second half of the drop: it waits 250 ms,
                // then fades for 250 ms.
                shadow.Opacity = 0;
                shadow.AnimateOpacity(1, durationMs / 2, null, FillBehavior.HoldEnd, delayMs: durationMs / 2);
            }
        }

        /// <summary>
        /// With no From value the animation starts from the current value, even one still
        /// animating. BeginAnimation replaces any running X animation on this transform, so a move
        /// started in a callback takes over smoothly.
        /// </summary>
        void AnimateX(double endValue, TranslateTransform transform, EasingMode easingMode, int durationMs, Action onCompleted = null)
        {
            var animation = new DoubleAnimation(endValue, TimeSpan.FromMilliseconds(durationMs))
            {
                EasingFunction = new ExponentialEase { EasingMode = easingMode },
            };

            if (onCompleted != null)
            {
                // Completed is how stages are chained one after another.
                animation.Completed += (s, e) => onCompleted();
            }

            transform.BeginAnimation(TranslateTransform.XProperty, animation);
        }

        void AnimateY(double endValue, TranslateTransform transform, EasingMode easingMode, int durationMs, Action onCompleted = null)
        {
            var animation = new DoubleAnimation(endValue, TimeSpan.FromMilliseconds(durationMs)) {
                    EasingFunction = new ExponentialEase { EasingMode = easingMode },
            };

            if (onCompleted != null)
            {
                animation.Completed += (s, e) => onCompleted();
            }

            transform.BeginAnimation(TranslateTransform.YProperty, animation);
        }
        
        /// <summary>
        /// Each call adds two children. The card and its shadow share one transform, so they move
        /// together. Its Y starts at minus the height of the Border from FindParent, which puts
        /// them a full height above their resting place, and callers animate Y to 0 to drop them
        /// in.
        /// </summary>
        TranslateTransform MoveCard(int index)
        {
            var transform = new TranslateTransform(0, -this.FindParent<Border>().Height);
            GetCard(index).RenderTransform = transform;

            var shadow = GetCardShadow(index);
            shadow.RenderTransform = transform;
            shadow.Opacity = 0;

            return transform;
        }

        /// <summary>
        /// Child i must be an Image whose RenderTransform is a TranslateTransform, as set by
        /// MoveCard. If the grid has i or fewer children, a fresh detached transform is returned,
        /// so animating it changes nothing on screen.
        /// </summary>
        TranslateTransform GetCardTransform(int i)
        {
            if (RootGrid.Children.Count > i)
            {
                return RootGrid.Children[i].Cast<Image>().RenderTransform.Cast<TranslateTransform>();
            }
            else
            {
                return new  TranslateTransform();
            }
        }

        /// <summary>
        /// Gets no explicit z-index; every stage adds it first, as child 0.
        /// </summary>
        Image AddShadow()
        {
            var shadow = new Image
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component\\Resources\\Icons\\JohnSmith\\ImportCards\\shadow_transp.png")),
                Margin = new Thickness(-60, 0, 0, 0),
                Name = "Shadow",
                Width = 689,
                Height = 286,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Center,
                Opacity = 0
            };

            RootGrid.Children.Add(shadow);

            return shadow;
        }

        /// <summary>
        /// Looks up by position, not by name, so the index must match the current child order.
        /// </summary>
        private Image GetShadow(int i)
        {
            return RootGrid.Children[i].Cast<Image>();
        }

        private Image GetCardShadow(int i)
        {
            return GetImage(string.Format("Card{0}_shadow", i));
        }

        private Image GetCard(int i)
        {
            return GetImage("card" + i);
        }

        /// <summary>
        /// Always creates and appends a new image. Its z-index is the child count before adding
        /// (for example, the fourth child gets 3), so later images draw over earlier ones. The name
        /// also selects the resource file.
        /// </summary>
        private Image GetImage(string name)
        {
            var card = new Image
            {
                Width = 433,
                Height = 344,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(0, 0, 0, 50),
            };

            card.Name = name;
            card.Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component\\Resources\\Icons\\JohnSmith\\ImportCards\\" + name + ".png"));
            Panel.SetZIndex(card, RootGrid.Children.Count);

            RootGrid.Children.Add(card);

            return card;

        }

        /// <summary>
        /// Expects the seven-child empty-database layout: child 3 is card2 and child 5 is card1.
        /// Both return to (0,0), closing the fan, and when card1's X move ends, AnimateCardHv drops
        /// card4 on top.
        /// </summary>
        public void OnFirstLightImportStarted()
        {
            var cardTransform = GetCardTransform(3);
            var cardHhTransform = GetCardTransform(5);
            
            AnimateX(0, cardHhTransform, EasingMode.EaseInOut, durationMs, AnimateCardHv);
            AnimateX(0, cardTransform, EasingMode.EaseInOut, durationMs);
            AnimateY(0, cardHhTransform, EasingMode.EaseInOut, durationMs);
            AnimateY(0, cardTransform, EasingMode.EaseInOut, durationMs);
        }

        /// <summary>
        /// Leaves three children: the ground shadow, then card4 and its shadow.
        /// </summary>
        public void OnLightImportStarted()
        {
            RootGrid.Children.Clear();

            var img = AddShadow();
            img.AnimateOpacity(1, durationMs / 2, new ExponentialEase { EasingMode = EasingMode.EaseOut}, FillBehavior.HoldEnd, delayMs: durationMs / 2);
            var cardHvTransform = MoveCard(4);
            AnimateY(0, cardHvTransform, EasingMode.EaseInOut, durationMs);
        }

        public void OnBuildStatsAfterLightImportStarted()
        {
            // Five or more children means the first-light layout of nine, with card4 at child 7.
            // Card4 returns to (0,0) and, when its Y move ends, card3 is dropped onto it.
            // Otherwise the three-child layout is assumed.
            if (RootGrid.Children.Count >= 5)
            {
                var ohTransform = GetCardTransform(7);
                AnimateY(0, ohTransform, EasingMode.EaseInOut, durationMs, AnimateCardHvAfterNonFirstLightImport);
                AnimateX(0, ohTransform, EasingMode.EaseInOut, durationMs);
            }
            else
            {
                OnBuildStatsAfterNonFirstLightImport();
            }
        }

        /// <summary>
        /// Same as OnLightImportStarted, but with card3.
        /// </summary>
        public void OnBuildStatsStarted()
        {
            RootGrid.Children.Clear();

            var img = AddShadow();
            img.AnimateOpacity(1, durationMs / 2, new ExponentialEase { EasingMode = EasingMode.EaseOut}, FillBehavior.HoldEnd, delayMs: durationMs / 2);

            var cardHv = MoveCard(3);
            AnimateY(0, cardHv, EasingMode.EaseInOut, durationMs);
        }

        void OnBuildStatsAfterFirtsLightImport(object sender, EventArgs e)
        {
            // Detaches itself first, so one raise restarts the animation only once; OnLoad does
            // the same.
            LayoutUpdated -= OnBuildStatsAfterFirtsLightImport;
            OnBuildStatsStarted();
        }

        void OnLoad(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoad;
            OnBuildStatsStarted();
        }

        /// <summary>
        /// Expects the three children from OnLightImportStarted. Card3 becomes children 3 and 4,
        /// lands, then shifts to (-25,-80), and child 2, card4's shadow, fades in over 500 ms.
        /// </summary>
        public void OnBuildStatsAfterNonFirstLightImport()
        {
            var cardHv = MoveCard(3);
            AnimateY(0, cardHv, EasingMode.EaseInOut, durationMs, () =>
            {
                AnimateY(-80, cardHv, EasingMode.EaseInOut, durationMs / 2);
                AnimateX(-25, cardHv, EasingMode.EaseInOut, durationMs / 2);
            });

            var shadow = GetShadow(2);
            shadow.AnimateOpacity(1, durationMs, new ExponentialEase { EasingMode = EasingMode.EaseOut}, FillBehavior.HoldEnd, delayMs: 0);
        }

        void AnimateCardHv()
        {
            // Runs on the seven-child layout, so card4 becomes children 7 and 8, and child 6,
            // card1's shadow, fades in.
            var cardHhTransform = MoveCard(4);
            AnimateY(0, cardHhTransform, EasingMode.EaseOut, durationMs, () =>
            {
                AnimateX(-25, cardHhTransform, EasingMode.EaseInOut, durationMs / 2);
                AnimateY(-80, cardHhTransform, EasingMode.EaseInOut, durationMs / 2);
            });

            var img = GetShadow(6);
            img.AnimateOpacity(1, durationMs, new ExponentialEase { EasingMode = EasingMode.EaseOut}, FillBehavior.HoldEnd, delayMs: 0);
        }

        void AnimateCardHvAfterNonFirstLightImport()
        {
            // Runs on the nine-child layout, so card3 becomes children 9 and 10, and child 8,
            // card4's shadow, fades in.
            var t = MoveCard(3);
            AnimateY(0, t, EasingMode.EaseOut, durationMs, () =>
            {
                AnimateX(-25, t, EasingMode.EaseInOut, durationMs / 2);
                AnimateY(-80, t, EasingMode.EaseInOut, durationMs / 2);
            });

            var img = GetShadow(8);
            img.AnimateOpacity(1, durationMs, new ExponentialEase { EasingMode = EasingMode.EaseOut}, FillBehavior.HoldEnd, delayMs: 0);
        }
    }
}
