/*
 * Tracks, for one room, whether dynamic hand messages and auto-imported hands line up, and exposes
 * two bindable flags for a HUD indicator. The constructor subscribes both handlers to the
 * workflow's event aggregator. Each dynamic message for Room sets IsActive and records its game
 * number. Each auto-imported hero hand for Room, while auto-import is running, sets
 * IsHandsAutoImporting and consumes the matching number. A hero hand whose number was never
 * recorded switches IsActive off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Import;
using ZenreVex.Poker;

// ReSharper disable once CheckNamespace

namespace ZenreVex.Hud
{
    public class ActionHelperIndicatorViewModel : ObservableObject
    {
        private bool isActive;//if we recieved DYNA message, isActive = true
        private bool isHandsAutoImporting;

        //game numbers from received dynamic messages
        public HashSet<long> ReceivedGameNumbers = new HashSet<long>();

        private string programAbbreviation;
        private string programName;
        private Rooms room;
        
        private AutoImportWorker autoImportWorker;
        /// <summary>
        /// Guards ReceivedGameNumbers and the flag changes in both event handlers, so a
        /// check-then-modify in one handler cannot interleave with the other.
        /// </summary>
        private object lockReceivedGameNumbers = new object();

        /// <summary>
        /// The indicator shown in the HUD hudId; it follows the dynamic hands HudManager publishes
        /// and the hands auto-imported.
        /// </summary>
        public ActionHelperIndicatorViewModel(Guid hudId, Visibility visibility, double buttonsOpacity)
        {
            HudId = hudId;
            Visibility = visibility;
            ButtonsOpacity = buttonsOpacity;
            autoImportWorker = Workflow.Get<AutoImportWorker>();
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
            Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(OnDynamicMessagesSequenceProcessed);
        }

        public Guid HudId { get; }

        public Visibility Visibility { get; }

        public double ButtonsOpacity { get; }

        /// <summary>
        /// Raises a change notification on every set, even when the value does not change.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }
        public bool IsHandsAutoImporting
        {
            get { return isHandsAutoImporting; }
            set
            {
                isHandsAutoImporting = value;
                RaisePropertyChanged("IsHandsAutoImporting");
            }
        }
        /// <summary>
        /// These three properties raise no change notification. Room is the filter for both
        /// handlers: only events whose room equals it have any effect.
        /// </summary>
        public string ProgramAbbreviation { get { return programAbbreviation; } set { programAbbreviation = value; } }
        public string ProgramName { get { return programName; } set { programName = value; } }
        public Rooms Room { get { return room; } set { room = value; } }

        public virtual void OnHandAutoImported(ParseAndProcess.Hand hand)
        {
            lock (lockReceivedGameNumbers)
            {
                if (hand.Room == Room && hand.HasHero && AutoImportWorker.IsStarted)
                {
                    IsHandsAutoImporting = true;

                    // Example: a dynamic message for game 1001 leaves {1001}. Importing hand 1001
                    // then removes it and IsActive stays true. Importing hand 1002 with no message
                    // finds nothing and turns IsActive off.
                    if (ReceivedGameNumbers.Contains(hand.GameNumber))
                        ReceivedGameNumbers.Remove(hand.GameNumber);
                    else if (IsActive)
                    {
                        Common.LogSessions.Main.LogMessage("Turn off isActive for Room = " + Room);
                        IsActive = false;
                    }
                }
            }
        }
        public virtual void OnDynamicMessagesSequenceProcessed(DynamicHandData msg)
        {
            lock (lockReceivedGameNumbers)
            {
                // A null message is ignored and changes no state.
                if (msg != null && msg.Room == Room)
                {
                    IsActive = true;

                    if (!ReceivedGameNumbers.Contains(msg.GameNumber))
                        ReceivedGameNumbers.Add(msg.GameNumber);//пишем раздачу и ожидаем, если такая раздача уже была добавлена, не добавляем второй раз
                }
            }
        }
    }
}
