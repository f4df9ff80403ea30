using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Cell showing a badge when the player meets the badge's statistical expression.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class BadgeCellContent : ProtoObject, IPopupAssignable, IAlignable, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int BadgeId;

        [ProtoMember(2, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public VerticalAlignment VerticalAlignment { get; set; }

        [ProtoMember(4)]
        public int AssignedPopupId { get; set; }

        [ProtoMember(5)]
        public bool IsPopupAssigned { get; set; }

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            BadgeId = badge.Id;
        }

        /// <summary>
        /// The stored badge; null when it no longer exists.
        /// </summary>
        public Badge Badge => BadgeId.GetEntity<Badge>();

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            var ids = Badge?.StatisticalExpression?.FiltersIds ?? Enumerable.Empty<int>();
            foreach (var id in ids)
                yield return id;

            if (IsPopupAssigned && AssignedPopupId != 0 && !importedItemsIds.Contains(AssignedPopupId))
            {
                foreach (var id in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(AssignedPopupId, importedItemsIds))
                    yield return id;
            }
        }

        public override string ToString()
        {
            return "Badge:" + (Badge?.Name ?? "not found");
        }
    }
}
