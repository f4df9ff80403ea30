/*
 * Saves the notes edited in a window's notes containers when that window closes. Setting the
 * attached Enabled property to true on a window creates a helper, stores it on the window as
 * Instance and hooks the window's Closing event. Containers register through AddNotesContainer. On
 * closing, the notes of each container that requires a save are merged into the notes loaded for
 * the window's Player value, and the result is saved once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView;

/// <summary>
///     Helper class that saves the edited notes of a window's notes containers when the window closes
/// </summary>
public partial class SaveNotesInWindowHelper
{
    // Can't move definition due to xml reference
    public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached(
        "Instance",
        typeof(SaveNotesInWindowHelper),
        typeof(SaveNotesInWindowHelper),
        new PropertyMetadata(null));

    // Can't move definition due to xml reference
    public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
        "Enabled",
        typeof(bool),
        typeof(SaveNotesInWindowHelper),
        new PropertyMetadata(false, NoteWindowChanged));
    //Can't use defenition from NotesHelper due to xml reference
    public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached(
        "Player",
        typeof(PlayerAliasKey),
        typeof(SaveNotesInWindowHelper),
        new PropertyMetadata(default(PlayerAliasKey)));

    /// <summary>
    /// Set by the constructor; WindowClosing reads the Player attached property from this window.
    /// </summary>
    public Window? Wnd { get; set; }
    /// <summary>
    /// Filled only through AddNotesContainer and read when the window closes.
    /// </summary>
    private readonly List<NotesContainerManualView> _notesContainers = new();

    public SaveNotesInWindowHelper(Window wnd)
    {
        Wnd = wnd;
        wnd.Closing += WindowClosing;
    }

    public static SaveNotesInWindowHelper GetInstance(DependencyObject obj)
    {
        return (SaveNotesInWindowHelper)obj.GetValue(InstanceProperty);
    }

    public static void SetInstance(DependencyObject obj, SaveNotesInWindowHelper value)
    {
        obj.SetValue(InstanceProperty, value);
    }

    public static bool GetEnabled(DependencyObject obj)
    {
        return (bool)obj.GetValue(EnabledProperty);
    }

    public static void SetEnabled(DependencyObject obj, bool value)
    {
        obj.SetValue(EnabledProperty, value);
    }

    public static PlayerAliasKey GetPlayer(DependencyObject obj)
    {
        return (PlayerAliasKey)obj.GetValue(PlayerProperty);
    }

    public static void SetPlayer(DependencyObject obj, PlayerAliasKey value)
    {
        obj.SetValue(PlayerProperty, value);
    }

    private static void NoteWindowChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
    {
        if ((bool)args.NewValue)
        {
            // Only true creates a helper, and the cast requires the target to be a Window. Setting
            // false later leaves the existing helper and its Closing handler in place.
            SetInstance(dependencyObject, new SaveNotesInWindowHelper((Window)dependencyObject));
        }
    }

    private void WindowClosing(object? sender, CancelEventArgs e)
    {
        // Loaded before checking for changes, so the notes are read even when nothing ends up
        // saved.
        var notesToUpdate = PlayerAliasNotesProvider.GetNotes(GetPlayer(Wnd!)!);
        var changesExists = false;
        foreach (var notesContainer in _notesContainers.Where(x => x.RequiresSave()))
        {
            var notesToSave = notesContainer.GetNotes().ToList();
            foreach (var noteToSave in notesToSave)
            {
                // Any stored note with the same Id is replaced, so an edited note is not kept
                // twice.
                notesToUpdate.Notes.RemoveFirstIfExistst(x => x.Id == noteToSave.Id);

                notesToUpdate!.Notes.Add(noteToSave);
            }

            // Remove notes that were removed
            notesToUpdate!.Notes.RemoveAll(x => notesContainer.InitialNotes.Any(y => y.Id == x.Id)
                                                && !notesToSave.Any(y => y.Id == x.Id));
            // For the removal above: if a container's initial notes had Ids 1 and 2 and it now
            // returns only 1, note 2 is dropped. Notes the container never held are kept.
            changesExists = true;
        }

        // Skips saving when no registered container required a save.
        if (!changesExists)
        {
            return;
        }

        PlayerAliasNotesProvider.SaveNotes(notesToUpdate!);
    }

    public void AddNotesContainer(NotesContainerManualView notesContainerManualView)
    {
        _notesContainers.AddIfNotContains(notesContainerManualView);
    }
}
