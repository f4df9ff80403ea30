using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Bindable position and size of a rectangle.
    /// </summary>
    public class RectViewModel : ViewModelBase<Rect>
    {
        private double x;
        private double y;
        private double width;
        private double height;

        public RectViewModel(Rect model)
            : base(model)
        {
        }

        public double X
        {
            get => x;
            set
            {
                x = value;
                RaisePropertyChanged(nameof(X));
                RaisePropertyChanged(nameof(Center));
            }
        }

        public double Y
        {
            get => y;
            set
            {
                y = value;
                RaisePropertyChanged(nameof(Y));
                RaisePropertyChanged(nameof(Center));
            }
        }

        public double Width
        {
            get => width;
            set
            {
                width = value;
                RaisePropertyChanged(nameof(Width));
                RaisePropertyChanged(nameof(Center));
            }
        }

        public double Height
        {
            get => height;
            set
            {
                height = value;
                RaisePropertyChanged(nameof(Height));
                RaisePropertyChanged(nameof(Center));
            }
        }

        public Point Center => new Point(X + Width / 2, Y + Height / 2);

        public override void SetModel(Rect model)
        {
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }

        /// <summary>
        /// The current rectangle (a Rect is a value, so the given one is not changed). A NaN width
        /// or height, meaning the element sizes itself, is kept.
        /// </summary>
        public override Rect GetModel(Rect model)
        {
            return new Rect(X, Y, Width, Height);
        }
    }
}
