/*
 * Lazy collection of hands shown in tabs, built from report hand data entries. When an item is
 * needed, it reads the hand from the database and wraps it with the nickname chosen by the
 * injected focused-player provider. As replayer provider, it turns every report entry into hand id
 * view props. These carry the same focused-player provider, link back to this collection and hide
 * the play date.
 */
using System.Collections.Generic;
using Common;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView.Controls;
using ZenreVex.Common.Controls.ViewModels;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandsTabs
{
    public class HandsInTabLazyCollection : ScrollableLazyObservableCollection<ReportHandData, HandInTabsData>, IReplayerHandListProvider
    {
        private readonly List<ReportHandData> _reportHandDatas;
        private readonly IFocusedPlayerProvider _focusedPlayerProvider;

        public HandsInTabLazyCollection(List<ReportHandData> reportHandDatas, IFocusedPlayerProvider focusedPlayerProvider)
            : base(reportHandDatas)
        {
            _reportHandDatas = reportHandDatas;
            _focusedPlayerProvider = focusedPlayerProvider;
        }

        public IFocusedPlayerProvider _iFocusedPlayerProvider
        {
            get { return _focusedPlayerProvider; }
        }

        /// <summary>
        /// The provider must return a non-null NicknameRoom, because its Nickname is read directly.
        /// </summary>
        public override HandInTabsData LoadItem(ReportHandData reportHandData)
        {
            var handFromDb = HandsFromDatabaseProvider.GetHand(reportHandData.HandId);

            // A hand missing from the database yields null instead of an item.
            if (handFromDb == null)
            {
                return null;
            }

            return new HandInTabsData(handFromDb, _iFocusedPlayerProvider.GetFocusedPlayer(handFromDb).Nickname, this);
        }

        public List<HandIdViewProps> GetReplayerHandList(Hand hand)
        {
            // Builds a new list on each call, one entry per report entry, in the same order.
            return _reportHandDatas
                    .ToList(a => ConvertToHandIdViewProps(a))
                ;
        }

        protected HandIdViewProps ConvertToHandIdViewProps(ReportHandData data)
        {
            // Context and Options use nested initializers without new, so they set properties on
            // the objects HandIdViewProps already holds rather than replacing them.
            return new HandIdViewProps()
            {
                HandId = data.HandId,
                Context =
                {
                    IFocusedPlayerProvider = _iFocusedPlayerProvider,
                    ReplayerHandListProvider = this
                },
                Options =
                {
                    DisplayDatePlayed = false
                }
            };
        }

        public List<HandViewProps> GetReplayerInitialHands(Hand hand)
        {
            // Returns the HandViewProps of each current item.
            return this.ToList(x => x.HandViewProps);
        }
    }
}
