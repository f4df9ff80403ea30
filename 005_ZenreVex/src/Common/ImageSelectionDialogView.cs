/*
 * Adds bindable properties for the chosen image path and the largest size to show it at, plus a
 * command that picks a new image. ChangeImage gets IFileDialogs from Workflow, asks for files with
 * the image filter, and stores the first returned path in ImagePath, where XAML bindings see it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public partial class ImageSelectionDialogView
    {
        /// <summary>
        /// The registered name matches the CLR property name, so XAML bindings and
        /// property-changed metadata use ImagePath as C# code does.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register("ImagePath", typeof(string),
            typeof(ImageSelectionDialogView), new PropertyMetadata(null));

        public string ImagePath
        {
            get => (string)GetValue(ImagePathProperty);
            set => SetValue(ImagePathProperty, value);
        }

        /// <summary>
        /// MaxImageHeight and MaxImageWidth both default to 0.0 until a binding or caller sets
        /// them.
        /// </summary>
        public static readonly DependencyProperty MaxImageHeightProperty = DependencyProperty.Register("MaxImageHeight", typeof(double),
            typeof(ImageSelectionDialogView), new PropertyMetadata(0.0));

        public double MaxImageHeight
        {
            get => (double)GetValue(MaxImageHeightProperty);
            set => SetValue(MaxImageHeightProperty, value);
        }

        public static readonly DependencyProperty MaxImageWidthProperty = DependencyProperty.Register("MaxImageWidth", typeof(double),
            typeof(ImageSelectionDialogView), new PropertyMetadata(0.0));

        public double MaxImageWidth
        {
            get => (double)GetValue(MaxImageWidthProperty);
            set => SetValue(MaxImageWidthProperty, value);
        }

        /// <summary>
        /// The getter returns a new RelayCommand on every read.
        /// </summary>
        public ICommand ChangeImageCommand => new RelayCommand(ChangeImage);

        private void ChangeImage()
        {
            var result = Workflow.Get<IFileDialogs>().ChooseFiles(false, FileDialogHelper.ImageFilter);
            // A null result and an empty result both leave ImagePath as it was.
            if (result == null)
                return;

            if (result.Any())
            {
                // If several paths come back, only the first one is kept.
                ImagePath = result.First();
            }
        }
    }
}
