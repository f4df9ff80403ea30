/*
 * Represents one protobuf-serialized cell of a stats table grid: its position and span, its
 * styling, and a polymorphic Content object. Most members inspect Content through interface casts
 * to expose font options, stat or filter ids, popup ids and the filters or stats it needs
 * imported. SetStat and SetFilter replace the content with stat content, carrying over the old
 * font options and alignment. Intersects checks whether grid coordinates fall inside the cell's
 * span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
	[ProtoContract]
	public class StatsTableCell : IHasIsDefault, IHasFiltersToImport, IHasDisplayFilters, IHasRequiredStatsToImport
	{
		[ProtoMember(1)]
		public int Row;

		[ProtoMember(2)]
		public int Column;

		[ProtoMember(3)]
		public int RowSpan;

		[ProtoMember(4)]
		public int ColumnSpan;

		[ProtoMember(5)]
		public Templatable<CellBackground> Background;

		[ProtoMember(6)]
		public SerializableThickness BorderThickness = new SerializableThickness();

		/// <summary>
		/// Content can be any ProtoObject, so the members below read it only through type tests and
		/// return null, zero or nothing when it lacks the matching interface.
		/// </summary>
		[ProtoMember(8)]
		public ProtoObject Content;

		[ProtoMember(11)]
		public Templatable<BorderOptions> Border;

		[ProtoMember(13)]
		public DisplayOptions DisplayOptions;

		[ProtoMember(14)]
		public SerializableThickness Padding = new SerializableThickness();

		[ProtoMember(15)]
		public HorizontalAlignment HorizontalAlignment;

		[ProtoMember(16)]
		public VerticalAlignment VerticalAlignment;

		[ProtoMember(17)]
		public bool IsDisplayOptionsHidden;

		[ProtoMember(18)]
		public bool ShowOnlyOnHero;

		public StatsTableCell()
		{
		}

		/// <summary>
		/// A cell of one column and one row.
		/// </summary>
		public StatsTableCell(int column, int row, ProtoObject content)
		{
			Column = column;
			Row = row;
			// Spans of 1 make this cell cover exactly the single grid position (column, row).
			ColumnSpan = 1;
			RowSpan = 1;
			Content = content;
		}

		public TextCellContent TextContent => Content as TextCellContent;

		public bool IsTextual => Content is TextCellContent;

		/// <summary>
		/// Yields 0 when the content cannot take a popup or has none assigned.
		/// </summary>
		public int AssignedPopupId => Content is IPopupAssignable textCell && textCell.IsPopupAssigned ? textCell.AssignedPopupId : 0;

		/// <summary>
		/// Tries IFilterContainer first and falls back to a multi-entity filter container, giving
		/// null when the content is neither.
		/// </summary>
		public int? ContentFilterId => (Content as IFilterContainer)?.FilterId ?? (Content as IMultiEntityContainer<Filter>)?.EntityId;

		public int? ContentExpressionStatId => (Content as IMultiEntityContainer<ExpressionStat>)?.EntityId;

		public bool ContainsValidFilter
		{
			get
			{
				int? contentFilterId = ContentFilterId;

				return contentFilterId.HasValue && contentFilterId.Value.IsValidEntityId<Filter>();
			}
		}

		public bool ContainsValidExpressionStat
		{
			get
			{
				int? contentExpressionStatId = ContentExpressionStatId;

				return contentExpressionStatId.HasValue && contentExpressionStatId.Value.IsValidEntityId<ExpressionStat>();
			}
		}

		public bool ShouldBeShownIfStatisticsProhibited => Content is IShoudBeShownIfStatisticsProhibited;

		public StatsTableCell SetFilter(int filterId)
		{
			return SetStat<Filter>(filterId);
		}

		public StatsTableCell SetStat<T>(int statId) where T : MultiEntity
		{
			ProtoObject initialContent = Content;
			// Font options are read from the old content before it is replaced, so the new content
			// keeps them; they are null when the old content has none.
			StatCellContent newContent = new StatCellContent<T>(statId).WithFontOptions(intialNonTemplatedFontOptions:(Content as IHasTemplatableFontOptions)?.TemplatableFontOptions);

			// Alignment is copied too, but only when the old content was alignable.
			if (initialContent is IAlignable alignable)
			{
				newContent.Aligned(alignable.HorizontalAlignment, alignable.VerticalAlignment);
			}

			Content = newContent;

			return this;
		}

		public bool RequiresBorder()
		{
			return true;
		}

		public bool IsDefault()
		{
			// A cell is default when it has no background, its border is either default thickness
			// or has no options, and its content is absent or reports itself default.
			return Background == null
			       && (BorderThickness.IsDefault() || Border == null)
			       && (Content == null
			           || (Content is IHasIsDefault defaultChecker && defaultChecker.IsDefault()));

		}

		public bool IsContentDefault()
		{
			return Content == null || (Content is IHasIsDefault defaultContentChecker && defaultContentChecker.IsDefault());
		}

		public DisplayOptions GetOrCreateDisplayOptions()
		{
			// Created lazily and stored, so later calls return the same instance.
			if (DisplayOptions == null)
			{
				DisplayOptions = new DisplayOptions();
			}

			return DisplayOptions;
		}

		public override string ToString()
		{
			return $"{Column},{Row},{ColumnSpan},{RowSpan},{Content}";
		}

		public IEnumerable<int> GetDisplayFiltersIds()
		{
			if (DisplayOptions != null)
			{
				foreach (int displayIndex in DisplayOptions.GetDisplayFiltersIds())
				{
					yield return displayIndex;
				}
			}
		}

		public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
		{
			// Filters from display options come first, then those from the content; no duplicate
			// removal happens here.
			if (DisplayOptions != null)
			{
				foreach (int filterId in DisplayOptions.GetFiltersToImport(importedItemdsIds))
				{
					yield return filterId;
				}
			}

			if (Content is IHasFiltersToImport containsFilterId)
			{
				foreach (int filterId in containsFilterId.GetFiltersToImport(importedItemdsIds))
				{
					yield return filterId;
				}
			}
		}

		public bool Intersects(StatsTableCell cell)
		{
			return Intersects(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
		}

		public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
		{
			// Single-position fast path: for a cell with Column 2 and ColumnSpan 3, columns 2 to 4
			// pass, while column 5 fails because 5 > 2 + 3 - 1.
			if (columnSpan == 1 && rowSpan == 1)
			{
				if (Column > column || column > Column + ColumnSpan - 1)
				{
					return false;
				}
			}
			else
			{
				// Spanning queries delegate to the OverlayedBy rectangle test, with the query as
				// the first rectangle.
				return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));
			}

			if (Row > row)
			{
				return false;
			}

			// The row range is inclusive, as with columns: Row 1 and RowSpan 2 covers rows 1 and
			// 2.
			return row <= Row + RowSpan - 1;
		}

		public void SetFontOptionsTemplate(Template<FontOptions> template)
		{
			if (template == null)
			{
				throw new ArgumentNullException(nameof(template));
			}

			// When the content has no templatable font options, the template is ignored and
			// nothing changes.
			if (Content is IHasTemplatableFontOptions)
			{
				((IHasTemplatableFontOptions)Content).TemplatableFontOptions = new Templatable<FontOptions>(template.Id);
			}
		}

		public void SetBackgroundTemplate(Template<CellBackground> template)
		{
			if (template == null)
			{
				throw new ArgumentNullException(nameof(template));
			}

			Background = new Templatable<CellBackground>(template.Id);
		}

		public FontOptions FontOptions => (Content as IHasFontOptions)?.FontOptions;

		public IEnumerable<RequiredStats> GetRequiredStatsToImport()
		{
			if (Content is IHasRequiredStatsToImport imposrtableStats)
			{
				return imposrtableStats.GetRequiredStatsToImport();
			}
			// Content without import requirements contributes an empty sequence rather than null.
			return Enumerable.Empty<RequiredStats>();
		}

		static StatsTableCell()
		{
			// Built with the parameterless constructor, so row, column and both spans are 0 and
			// only the thickness fields are set.
			Default = new StatsTableCell();
		}

		public static StatsTableCell Default;
	}
}
