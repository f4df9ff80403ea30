/*
 * Holds the player, game type, selected colour marker and the markers offered. When the parent
 * window closes, it saves the selected marker for the player through the markers provider. A
 * change of the selected marker can be passed on as ColorMarkerChanged.
 */
namespace ZenreVex.DataView
{
    using System;
    using System.Collections.Generic;

    using global::Common;

    using ZenreVex.Database;
    using ZenreVex.Model;

    public class ColorMarkerDialogViewModel: ObservableObject, IParentWindowClosingObserver
    {
        public event Action<ColorMarker> ColorMarkerChanged;
        public PlayerAliasKey Player { get => _player; set => _player = value; }
        public GameTypeOption GameType { get => _gameType; set => _gameType = value; }
        /// <summary>
        /// Raises the change notification on every set, even when the same marker is assigned
        /// again.
        /// </summary>
        public ColorMarker ColorMarker { get => _colorMarker; set { _colorMarker = value; RaisePropertyChanged(nameof(ColorMarker)); } }
        public List<ColorMarker> AvailableColorMarkers { get => _availableColorMarkers; set => _availableColorMarkers = value; }

        private PlayerAliasKey _player;
        private GameTypeOption _gameType;
        private IColorMarkersProvider _colorMarkersProvider;
        private ColorMarker _foundColorMarker;
        private ColorMarker _colorMarker;
        private List<ColorMarker> _availableColorMarkers;

        public void OnParentWindowClosing()
        {
            // Saves when a marker is selected and either its Id differs from the found one or
            // nothing was found. For example, found Id 3 and selected Id 3 writes nothing, and a
            // null selection never writes.
            if (_foundColorMarker != null && ColorMarker != null && !_foundColorMarker.Id.Equals(ColorMarker.Id))
                _colorMarkersProvider.SetMarker(Player, ColorMarker);
            else if (_foundColorMarker == null && ColorMarker != null)
            {
                _colorMarkersProvider.SetMarker(Player, ColorMarker);
            }
        }

        /// <summary>
        /// Forwards only ColorMarker changes to ColorMarkerChanged, carrying the new value; other
        /// property names are ignored.
        /// </summary>
        private void RasePropertyChangedEvent(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ColorMarker))
            {
                ColorMarkerChanged?.Invoke(ColorMarker);
            }
        }
    }
}
