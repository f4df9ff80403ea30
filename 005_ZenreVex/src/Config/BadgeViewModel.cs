/*
 * Edits a Badge in the configuration UI. SetModel loads the badge's image, text, boolean
 * statistical expression, border, font and background into bindable properties, each of which
 * raises PropertyChanged when set. GetModel writes those properties back into a badge instance. A
 * chosen image is copied into the images directory before the badge refers to it by file name, and
 * colour changes from the background picker flow into Background.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Config
{
public class BadgeViewModel : MultiEntityViewModel<Badge>
{
    /// <summary>
    /// The picker is created once and kept across SetModel calls; its colour changes reach
    /// Background through ChangeBackground.
    /// </summary>
    public BadgeViewModel()
    {
        BackgroundPicker = new ColorPickerViewModel(null);
        BackgroundPicker.SelectedColorChanged += ChangeBackground;
    }

    public override void SetModel(Badge model)
    {
        base.SetModel(model);

        // With Images at Root\Config\Images and a file name of star.png, this gives
        // Root\Config\Images\star.png; a null file name leaves a path that ends in the separator.
        ImagePath = Directories.Images + "\\" + model.ImageFileName;
        ImageFileName = model.ImageFileName;
        Expression = new StatisticalExpressionViewModel(model.StatisticalExpression, true)
        {
            ShouldBeBoolean = true,
        };

        Text = model.Text;
        Border = new BorderOptionsViewModel(model.Border);
        // A new badge has no font options yet; it starts with the default font.
        FontOptions = new FontOptionsViewModel(model.FontOptions ?? ZenreVex.Common.FontOptions.Default);

        // Background is also assigned directly, so it holds the model's value whether or not
        // setting the picker's colour raises SelectedColorChanged.
        BackgroundPicker.SelectedColor = model.Background;
        Background = model.Background;
    }

    /// <summary>
    /// Writes into the badge passed in and returns that same instance. SetModel must have run
    /// first, because Expression, Border and FontOptions are read without null checks.
    /// </summary>
    public override Badge GetModel(Badge model)
    {
        base.GetModel(model);

        model.ImageFileName = ImageFileName;
        model.StatisticalExpression = Expression.GetModel();
        model.Text = Text;
        model.Border = Border.GetModel();
        model.Background = Background;
        model.FontOptions = FontOptions.GetModel();
        // IsText is true only when Text contains a non-whitespace character, so "  " or null gives
        // false.
        model.IsText = !string.IsNullOrWhiteSpace(Text);

        return model;
    }

    private string _imagePath;

    public string ImagePath
    {
        get { return _imagePath; }
        set
        {
            _imagePath = value;
            RaisePropertyChanged(nameof(ImagePath));
        }
    }

    private string _imageFileName;

    public string ImageFileName
    {
        get { return _imageFileName; }
        set
        {
            _imageFileName = value;
            RaisePropertyChanged(nameof(ImageFileName));
        }
    }

    private StatisticalExpressionViewModel _expression;

    public StatisticalExpressionViewModel Expression
    {
        get { return _expression; }
        set
        {
            _expression = value;
            RaisePropertyChanged(nameof(Expression));
        }
    }

    private string _text;

    public string Text
    {
        get { return _text; }
        set
        {
            _text = value;
            RaisePropertyChanged(nameof(Text));
        }
    }

    private ColorPickerViewModel _borderBrushPicker;

    public ColorPickerViewModel BorderBrushPicker
    {
        get { return _borderBrushPicker; }
        set
        {
            _borderBrushPicker = value;
            RaisePropertyChanged(nameof(BorderBrushPicker));
        }
    }

    private string _background;

    public string Background
    {
        get { return _background; }
        set
        {
            _background = value;
            RaisePropertyChanged(nameof(Background));
        }
    }

    private ColorPickerViewModel _backgroundPicker;

    public ColorPickerViewModel BackgroundPicker
    {
        get { return _backgroundPicker; }
        set
        {
            _backgroundPicker = value;
            RaisePropertyChanged(nameof(BackgroundPicker));
        }
    }

    private FontOptionsViewModel _fontOptions;

    public FontOptionsViewModel FontOptions
    {
        get { return _fontOptions; }
        set
        {
            _fontOptions = value;
            RaisePropertyChanged(nameof(FontOptions));
        }
    }

    private BorderOptionsViewModel _border;

    public BorderOptionsViewModel Border
    {
        get { return _border; }
        set
        {
            _border = value;
            RaisePropertyChanged(nameof(Border));
        }
    }

    /// <summary>
    /// Each read builds a new RelayCommand. The first chosen file is copied into the images
    /// directory and overwrites any file with the same name; a cancelled dialog or an empty choice
    /// does nothing.
    /// </summary>
    public ICommand ChangeImageCommand
    {
        get
        {
            return new RelayCommand(() =>
            {
                var files = Workflow.Get<IFileDialogs>().ChooseFiles(false, FileDialogHelper.ImageFilter);
                var filePath = files?.FirstOrDefault();

                if (filePath == null)
                    return;

                var destFilePath = FileHelper.GetFilePathInAnotherDir(filePath, Directories.Images);
                // File.Copy fails if the target directory is missing, so the directory is created
                // first.
                DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(destFilePath));

                try
                {
                    File.Copy(filePath, destFilePath, true);
                }
                catch (Exception ex)
                {
                    // When the copy fails, the message is shown and the badge keeps its previous
                    // image path and file name.
                    MessageBox.Show(ex.Message);
                    return;
                }

                ImagePath = destFilePath;
                ImageFileName = FileHelper.GetJustFileName(destFilePath);
            });
        }
    }

    public ICommand OpenExpressionHelperCommand
    {
        get { return new RelayCommand(OpenExpressionHelperExecute); }
    }

    public void OpenExpressionHelperExecute()
    {
        UrlHelper.OpenUrl(
            ConfigLanguage.I.Language == Languages.English
                ? "http://helpdocs.example/Help/Index/ExpressionSyntax"
                : "http://helpdocs.example/Help/Index/ExpressionSyntax",
            LogSessions.Main);
    }

    private void ChangeBackground(string result)
    {
        Background = result;
    }
}

}
