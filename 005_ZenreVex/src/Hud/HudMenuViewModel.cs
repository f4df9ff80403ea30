/*
 * Backs the HUD menu of one table: two toggles written through to ConfigHudGeneral, the profile
 * switch dialog, and a command listing recent hands. The toggles start from the config values read
 * at construction. The command looks up the last hands by TableHwnd and keeps only those that
 * IsGoodForDisplayingLastHandsOnTable accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

using Common;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class HudMenuViewModel : ObservableObject
    {
        private IntPtr _intPtrBackingField;
        private bool _boolBackingField;
        private bool _boolBackingField2;
        private SwitchGametypeProfileDialogViewModel<HudProfile> _switchGametypeProfileDialogViewModelBackingField;

        /// <summary>
        /// The menu of the HUD of a table, showing the game type and HUD profile in use.
        /// </summary>
        public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver switchProfileDialogObserver, IntPtr tableHwnd)
        {
            _intPtrBackingField = tableHwnd;
            _boolBackingField = ConfigHudGeneral.I.DisablePopups;
            _boolBackingField2 = ConfigHudGeneral.I.IsHudLocked;
            _switchGametypeProfileDialogViewModelBackingField = new SwitchGametypeProfileDialogViewModel<HudProfile>(gameType, hudProfileId, switchProfileDialogObserver);
        }

        public IntPtr TableHwnd
        {
            get => _intPtrBackingField;
            set => _intPtrBackingField = value;
        }

        public bool IsPopupsDisabled
        {
            get => _boolBackingField;
            set
            {
                _boolBackingField = value;
                // The config is saved only when the value really changes; IsHudLocked, by
                // contrast, saves on every set.
                if (ConfigHudGeneral.I.DisablePopups != value)
                {
                    ConfigHudGeneral.I.DisablePopups = value;
                    ConfigHudGeneral.I.Save();
                }
                RaisePropertyChanged(nameof(IsPopupsDisabled));
            }
        }

        public bool IsHudLocked
        {
            get => _boolBackingField2;
            set
            {
                _boolBackingField2 = value;
                ConfigHudGeneral.I.IsHudLocked = value;
                ConfigHudGeneral.I.Save();
                RaisePropertyChanged(nameof(IsHudLocked));
            }
        }

        public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog
        {
            get => _switchGametypeProfileDialogViewModelBackingField;
            set
            {
                _switchGametypeProfileDialogViewModelBackingField = value;
                RaisePropertyChanged(nameof(SwitchDialog));
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each read of the property. It shows at most 50 qualifying
        /// hands, each built for the hero player, in a window capped at 500 high that opens centred
        /// on the mouse.
        /// </summary>
        public ICommand ShowLastHandsCommand => new RelayCommand(delegate
        {
            new HandListWindow(Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd)
                    .Where(IsGoodForDisplayingLastHandsOnTable).Take(50).Select(x => HandViewProps.Create(x).Player(x.Heroname).Build())
                    .ToList()) { MaxHeight = 500 }
                .SetOpenInCenterMouse<HandListWindow>()
                .Show();
        }, delegate
        {
            // The command is enabled only when the provider returns a list holding at least one
            // qualifying hand.
            List<Hand> source = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd);
            return source != null && source.Any(IsGoodForDisplayingLastHandsOnTable);
        });

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsGoodForDisplayingLastHandsOnTable(Hand hand)
        {
            // Tourney hands and hands with a showdown always qualify.
            if (hand.IsTourney)
            {
                return true;
            }
            if (hand.HasShowDown)
            {
                return true;
            }
            bool raiseWasFound = false;
            foreach (ActionInHand actionInHand in hand.GetAllActions())
            {
                // Any action over 4 times the straddle, or over 4 times the big blind when there
                // is no straddle, qualifies the hand. For example, 10 with a big blind of 2 gives
                // 5 > 4.
                if (hand.HasStraddle ? (actionInHand.Amount / hand.Straddle > 4.0) : (actionInHand.Amount / hand.BBAmount > 4.0))
                {
                    return true;
                }
                // Folds are checked for size but otherwise ignored.
                if (actionInHand.Type == ActionTypes.Fold)
                {
                    continue;
                }
                // A second non-fold action qualifies the hand. For example, Call then Check
                // returns true, while Fold, Call, Fold returns false.
                if (raiseWasFound)
                {
                    return true;
                }
                raiseWasFound = true;
            }
            return false;
        }
    }
}
