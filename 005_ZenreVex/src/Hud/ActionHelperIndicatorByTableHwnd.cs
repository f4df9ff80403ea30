/*
 * Decides whether the action helper indicator stays active for its room by matching table window
 * handles seen in processed dynamic message sequences against tables of auto-imported hands.
 * OnDynamicMessagesSequenceProcessed switches IsActive on and records the message's handle in
 * passedHwnd. OnHandAutoImported resolves the hand's handle, consumes a matching recorded handle,
 * and turns IsActive off when no match exists. Both methods lock lockObject, so passedHwnd and
 * IsActive change together.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public class ActionHelperIndicatorByTableHwnd : ActionHelperIndicatorViewModel
    {
        public ActionHelperIndicatorByTableHwnd(Guid hudId, IFindTable findTable, Visibility visibility, double buttonsOpacity) : base(hudId, visibility,
            buttonsOpacity)
        {
            this.findTable = findTable;
        }
        
        private IFindTable findTable;

        private readonly object lockObject = new object();
        
        public override void OnHandAutoImported(Hand hand)
        {
            lock(lockObject)
            {
                // Only hands from this indicator's room that have a hero are handled, and only
                // while AutoImportWorker is started.
                if (hand.Room == Room && hand.HasHero && AutoImportWorker.IsStarted)
                {
                    IsHandsAutoImporting = true;
                    // A hand with no handle is resolved through findTable, and the result is
                    // written back onto the hand.
                    if (hand.TableHwnd == IntPtr.Zero)
                    {
                        hand.TableHwnd = findTable.FindTable(hand);
                    }

                    // A zero handle means no table was found, so IsActive and passedHwnd stay
                    // unchanged.
                    if (hand.TableHwnd != IntPtr.Zero)
                    {
                        // Each recorded handle vouches for one imported hand: it is removed, so
                        // the next hand on that table needs another dynamic message.
                        if (passedHwnd.Contains(hand.TableHwnd))
                        {
                            passedHwnd.Remove(hand.TableHwnd);
                        }else
                            
                        if (IsActive)
                        {
                            ((Gurock.SmartInspect.Session) ZenreVex.Common.LogSessions.Main).LogMessage(@"Turn off isActive for Room = " + Room);
                            IsActive = false;
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Handles reported by dynamic messages that no imported hand has matched yet.
        /// </summary>
        private HashSet<IntPtr> passedHwnd = new HashSet<IntPtr>();
        
        public override void OnDynamicMessagesSequenceProcessed(DynamicHandData msg)
        {
            lock(lockObject)
            {
                if (msg != null && msg.Room == Room)
                {
                    IsActive = true;
                    // Zero handles are never recorded, though IsActive is still set to true.
                    if (msg.TableHwnd != IntPtr.Zero && !passedHwnd.Contains(msg.TableHwnd))
                    {
                        passedHwnd.Add(msg.TableHwnd);
                    }
                }
            }
        }
    }
}
