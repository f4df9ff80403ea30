/*
 * Clones selected stats-table cells, a whole stat page item or a single filter container, giving
 * each referenced filter a copy narrowed by the mass-clone dialog's choices. CloneCells does the
 * core work. It finds the bounding box of the cells, clones each cell, swaps its filter reference
 * for a cloned filter, and shifts the cells so the box starts at row 0, column 0. CloneFilter
 * either adds criteria (CloneByCriteria) or imposes a template filter (CloneByCustomFilter,
 * ImposeActionOnFilter), then saves the result. It records original-to-clone ids in a list that
 * lasts as long as the helper, so repeated references reuse one clone. SetDisplayOptions writes
 * the same dialog choices onto display options when both ApplyDisplayConditions and
 * CloneByParameters are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneHelper
    {
        /// <summary>
        /// Union of every position flag. A dialog position equal to this, or zero, is treated as
        /// "no restriction", and the filter or display option is left unchanged.
        /// </summary>
        const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// Pairs of (original filter id, cloned filter id). CloneFilter searches Item1 before
        /// cloning. The overwrite step can redirect Item2 to an existing filter that has the same
        /// name.
        /// </summary>
        List<Tuple<int, int>> _cloned;
        /// <summary>
        /// Used only by the overwrite-by-name step in CloneFilter.
        /// </summary>
        Repository<Filter> _repository;

        /// <summary>
        /// One helper serves one mass clone: a filter met twice is cloned once.
        /// </summary>
        public MassCloneHelper()
        {
            _cloned = new List<Tuple<int, int>>();
            _repository = Workflow.Get<Repository<Filter>>();
        }

        /// <summary>
        /// Pastes the cloned block directly below the selection. The selection must be non-empty,
        /// because LINQ Max and Min throw on an empty sequence. Example: the lowest selected cell
        /// is at Row 2 with RowSpan 2, so targetRow is 4. A 2-row cloned table adds two rows at 4,
        /// and a cloned cell at table row 1, column 0 lands at row 5, leftmost selected column.
        /// </summary>
        public void CloneSelectedCellsInserted(StatsTableViewModel vm, MassCloneDialogResult dialogResult)
        {
            var table = CloneCells(vm.SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult);
            int targetRow = vm.SelectedCells.Max(x => x.Row + x.RowSpan);
            // One row is added at targetRow for each row of the cloned table, before any cell is
            // placed.
            for (int i = 0; i < table.RowCount; i++)
            {
                vm.AddRow(targetRow);
            }
            int targetColumn = vm.SelectedCells.Min(x => x.Column);
            foreach (var cell in table.Cells)
            {
                // CloneCells returns cells relative to a (0,0) origin, so adding the target
                // offsets positions them in the view model's grid.
                cell.Column += targetColumn;
                cell.Row += targetRow;
                vm.ReplaceCell(new StatsTableCellViewModel(vm, cell, vm.UndoRedoManager, false));
            }
        }

        /// <summary>
        /// Builds a separate page item whose content is only the cloned cells. Cell-level display
        /// options are suppressed (false). Instead, the dialog conditions are applied once to the
        /// item's own display options.
        /// </summary>
        public StatPageItemViewModel CloneSelectedCellsSeparate(StatPageItemViewModel vm, MassCloneDialogResult dialogResult)
        {
            if (vm == null)
            {
                throw new ArgumentNullException(nameof(vm));
            }
            if (dialogResult == null)
            {
                throw new ArgumentNullException(nameof(dialogResult));
            }
            StatsTable table = CloneCells(vm.Content.Cast<StatsTableViewModel>().SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult, false);
            StatPageItem newStatPageItem = vm.GetModel().CloneByProto();
            newStatPageItem.Content = table;
            // Keeps the width and height but moves the new item to the origin.
            newStatPageItem.Bounds = new System.Windows.Rect(0, 0, newStatPageItem.Bounds.Width, newStatPageItem.Bounds.Height);
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                SetDisplayOptions(newStatPageItem.GetOrCreateDisplayOptions(), dialogResult);
            }
            return StatPageItemViewModelFactory.GetViewModel(newStatPageItem, vm.UndoRedoManager, vm.Parent);
        }

        /// <summary>
        /// If the clone's FilterId resolves to no Filter, the clone keeps the original id
        /// unchanged.
        /// </summary>
        public T Clone<T>(T obj, MassCloneDialogResult dialogRes) where T : IFilterContainer
        {
            if (dialogRes == null)
            {
                throw new ArgumentNullException(nameof(dialogRes));
            }
            T localObj = obj.CloneByProto();
            Filter clonedFilter = localObj.FilterId.GetEntity<Filter>();
            if (clonedFilter != null)
            {
                localObj.FilterId = CloneFilter(clonedFilter, dialogRes).Id;
            }
            return localObj;
        }

        /// <summary>
        /// Example of the bounding box: cells at column 3 span 2, row 1, and column 5 span 1, row 4
        /// span 1. These give minX 3, maxX 6, minZ 1, maxZ 5. The table is therefore 3 columns by 4
        /// rows, and the cells move to column 0, row 0 and column 2, row 3.
        /// </summary>
        public StatsTable CloneCells(List<StatsTableCell> cellsToClone, MassCloneDialogResult dialogRes, bool applyDisplayOptions = true)
        {
            if (dialogRes == null)
            {
                throw new ArgumentNullException(nameof(dialogRes));
            }
            int minX = int.MaxValue;
            int maxX = 0;
            int minZ = int.MaxValue;
            int maxZ = 0;
            foreach (var cell in cellsToClone)
            {
                if (cell.Column < minX)
                {
                    minX = cell.Column;
                }
                if (cell.Column + cell.ColumnSpan > maxX)
                {
                    maxX = cell.Column + cell.ColumnSpan;
                }
                if (cell.Row < minZ)
                {
                    minZ = cell.Row;
                }
                if (cell.Row + cell.RowSpan > maxZ)
                {
                    maxZ = cell.Row + cell.RowSpan;
                }
            }
            // The column extent is passed first and the row extent second.
            StatsTable table = new StatsTable(maxX - minX, maxZ - minZ);
            foreach (var cell in cellsToClone)
            {
                try
                {
                    var localCell = cell.CloneByProto();
                    var filterContainer = localCell.Content as IFilterContainer;
                    // The filter id comes from an IFilterContainer. Otherwise it comes from the
                    // EntityId of a multi-entity container; if neither applies, the cell is cloned
                    // with no filter change.
                    int? filterId = filterContainer != null
                        ? filterContainer.FilterId
                        : (cell.Content as IMultiEntityContainer)?.EntityId;
                    if (filterId.HasValue)
                    {
                        var filter = filterId.Value.GetEntity<Filter>();
                        if (filter != null)
                        {
                            int id = CloneFilter(filter, dialogRes).Id;
                            // The new id is written back to whichever container type holds it.
                            // Only IMultiEntityContainer<Filter> is updated in the second case.
                            if (localCell.Content is IFilterContainer fContainer)
                            {
                                fContainer.FilterId = id;
                            }
                            else if (localCell.Content is IMultiEntityContainer<Filter> mContainer)
                            {
                                mContainer.EntityId = id;
                            }
                        }
                    }

                    // Moves the cell relative to the bounding box's top-left corner.
                    localCell.Row -= minZ;
                    localCell.Column -= minX;
                    table.ReplaceCell(localCell);

                    // The display options are set on the same localCell object that was just
                    // placed in the table.
                    if (applyDisplayOptions && dialogRes.ApplyDisplayConditions && dialogRes.CloneByParameters)
                    {
                        SetDisplayOptions(localCell.GetOrCreateDisplayOptions(), dialogRes);
                    }
                }
                catch (Exception ex)
                {
                    // A cell that throws is logged and skipped, and the loop goes on with the
                    // remaining cells. The table is still returned, with that cell's slot not
                    // replaced.
                    LogSessions.Editor.LogExceptionUnique("in MassCloneHelper.CloneCells", ex);
                }
            }
            return table;
        }

        /// <summary>
        /// Each dialog choice is written only when it narrows the default: a position other than
        /// zero or all, stack ranges other than 0 to infinity, and a player count other than 2 to
        /// 10. Range values are cloned so the display options do not share the dialog's Range
        /// objects.
        /// </summary>
        public DisplayOptions SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogRes)
        {
            if ((int)dialogRes.PlayerPosition > 0 && dialogRes.PlayerPosition != AllPositions)
            {
                displayOptions.Position = dialogRes.PlayerPosition;
            }
            if ((int)dialogRes.VillainPosition > 0 && dialogRes.VillainPosition != AllPositions)
            {
                // The dialog's villain position is stored in HerosPosition.
                displayOptions.HerosPosition = dialogRes.VillainPosition;
            }
            if (!dialogRes.EffStackOnFirstActionRange.IsZeroToInf)
            {
                // The effective-stack range goes into either the among-VPIPed field or the plain
                // field, together with the matching in-BB flag.
                if (dialogRes.IsEffStackAmongVpiped)
                {
                    displayOptions.EffStackOnFirstActionAmongVpipedRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionAmongVpipedInBB = dialogRes.IsEffStacksizeInBB;
                }
                else
                {
                    displayOptions.EffStackOnFirstActionRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionInBB = dialogRes.IsEffStacksizeInBB;
                }
            }
            if (!dialogRes.InitialStacksizeRange.IsZeroToInf)
            {
                // For initial stack size, the unit flag chooses the field; no separate unit flag
                // is stored.
                if (dialogRes.IsInitialStacksizeInBB)
                {
                    displayOptions.InitialStacksizeInBBRange = dialogRes.InitialStacksizeRange.Clone();
                }
                else
                {
                    displayOptions.InitialStacksizeInMRange = dialogRes.InitialStacksizeRange.Clone();
                }
            }
            if (!dialogRes.PlayersCount.IsFrom2To10)
            {
                displayOptions.InitialPlayersRange = dialogRes.PlayersCount.Clone();
            }
            return displayOptions;
        }

        public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogRes)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }
            // With no matching entry, the null-conditional yields null and then 0, which falls
            // through to cloning.
            int clonedFilterId = _cloned.FirstOrDefault(x => x.Item1 == filter.Id)?.Item2 ?? 0;
            if (clonedFilterId != 0)
            {
                return clonedFilterId.GetFilter(); //already cloned
            }
            // A custom template filter takes priority over the per-criteria options when
            // CloneByCustomFilter is set. Both paths name the copy through GetNewFilterName.
            Filter clon = dialogRes.CloneByCustomFilter ? CloneByCustomFilter(filter, dialogRes.CustomFilter, dialogRes.GetNewFilterName(filter.Name)) : CloneByCriteria(filter, dialogRes.PlayerPosition, dialogRes.VillainPosition, dialogRes.EffStackOnFirstActionRange, dialogRes.InitialStacksizeRange, dialogRes.IsEffStacksizeInBB, dialogRes.IsInitialStacksizeInBB, dialogRes.IsEffStackAmongVpiped, dialogRes.PlayersCount, dialogRes.GetNewFilterName(filter.Name));
            _cloned.Add(new Tuple<int, int>(filter.Id, clon.Id));
            clon.SaveEntity();
            // Every other repository filter with the clone's name is overwritten with the clone.
            // The cache entry for this clone is redirected to that filter's id, so later
            // CloneFilter calls for the same original return the existing filter. This call still
            // returns clon.
            if (dialogRes.OverwriteExistingFiltersWithSameName)
            {
                foreach (var filterFromBase in _repository.ListObjects.Where(x => x.Name == clon.Name && !ReferenceEquals(clon, x)).ToList())
                {
                    Tuple<int, int> tupleWithExFilter = _cloned.FirstOrDefault(x => x.Item2 == clon.Id);
                    if (tupleWithExFilter != null)
                    {
                        _cloned.Remove(tupleWithExFilter);
                        _cloned.Add(new Tuple<int, int>(tupleWithExFilter.Item1, filterFromBase.Id));
                    }
                    _repository.Overwrite(clon, filterFromBase);
                }
            }
            return clon;
        }

        /// <summary>
        /// The player position is stored as a hand option holding the flag value as a double. Hero
        /// preflop actions are then widened to all positions, so position is constrained only
        /// through that hand option. The villain position replaces the positions of every non-hero
        /// preflop action.
        /// </summary>
        public Filter CloneByCriteria(Filter filterToClone, Positions playerPosition, Positions villainPosition, Range playerEffStacksize, Range playerInitialStacksize, bool isEffStackInBB, bool isInitialStacksizeInBB, bool isEffStackAmongVpiped, Range playersCount, string newFilterName)
        {
            if (filterToClone == null)
            {
                throw new ArgumentNullException(nameof(filterToClone));
            }
            Filter retValue = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone, false);
            if ((int)playerPosition > 0 && playerPosition != AllPositions)
            {
                retValue.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double)(int)playerPosition);
                retValue.GetAllActions(Streets.Preflop).Where(x => x.IsPlayersAction).ForEach(x => { x.Positions = AllPositions; });
            }
            if ((int)villainPosition > 0 && villainPosition != AllPositions)
            {
                retValue.GetAllActions(Streets.Preflop).Where(x => !x.IsPlayersAction).ForEach(x =>
                {
                    x.Positions = villainPosition;
                });
            }
            if (playerEffStacksize.IsZeroToInf == false)
            {
                // The stack bounds are set on each first hero action. The key is picked from four
                // variants by the among-VPIPed and in-BB flags. A left bound near 0 and an
                // infinite right bound are omitted. Example: 20 to infinity in BB, not among
                // VPIPed, sets only EffStacksizeInBBLeft = 20.
                foreach (var heroAction in retValue.GetFirstActions(x => x.IsPlayersAction).NotNull())
                {
                    if (!playerEffStacksize.Left.IsAlmostZero(1e-05))
                    {
                        heroAction.Pars.AddOrSet(isEffStackAmongVpiped ? (isEffStackInBB ? ActionParameters.EffStacksizeAmongVpipedInBBLeft : ActionParameters.EffStacksizeAmongVpipedInMLeft) : (isEffStackInBB ? ActionParameters.EffStacksizeInBBLeft : ActionParameters.EffStacksizeInMLeft), playerEffStacksize.Left);
                    }
                    if (!double.IsPositiveInfinity(playerEffStacksize.Right))
                    {
                        heroAction.Pars.AddOrSet(isEffStackAmongVpiped ? (isEffStackInBB ? ActionParameters.EffStacksizeAmongVpipedInBBRight : ActionParameters.EffStacksizeAmongVpipedInMRight) : (isEffStackInBB ? ActionParameters.EffStacksizeInBBRight : ActionParameters.EffStacksizeInMRight), playerEffStacksize.Right);
                    }
                }
            }
            if (playerInitialStacksize.IsZeroToInf == false)
            {
                // This follows the same omission rule as above, with BB and M keys chosen by
                // isInitialStacksizeInBB.
                foreach (var heroAction in retValue.GetFirstActions(x => x.IsPlayersAction).NotNull())
                {
                    if (!playerInitialStacksize.Left.IsAlmostZero(1e-05))
                    {
                        heroAction.Pars.AddOrSet(isInitialStacksizeInBB ? ActionParameters.StacksizeInBBLeft : ActionParameters.StacksizeInMLeft, playerInitialStacksize.Left);
                    }
                    if (!double.IsPositiveInfinity(playerInitialStacksize.Right))
                    {
                        heroAction.Pars.AddOrSet(isInitialStacksizeInBB ? ActionParameters.StacksizeInBBRight : ActionParameters.StacksizeInMRight, playerInitialStacksize.Right);
                    }
                }
            }
            if (playersCount.IsFrom2To10 == false)
            {
                // A left bound of about 2 and a right bound of about 10 or more are left open.
                // Example: the range 3 to 6 sets PlayersInHandLeft 3 and PlayersInHandRight 6,
                // after RoundDeviation.
                if (!playersCount.Left.IsAlmostEqual(2, 1e-06))
                {
                    retValue.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandLeft, playersCount.Left.RoundDeviation());
                }
                if (playersCount.Right < 9.999999)
                {
                    retValue.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandRight, playersCount.Right.RoundDeviation());
                }
            }
            return retValue;
        }

        Filter CloneByCustomFilter(Filter filterToClone, Filter template, string newFilterName)
        {
            if (filterToClone == null)
            {
                throw new ArgumentNullException(nameof(filterToClone));
            }
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }
            // Unlike CloneByCriteria, the factory is called here without the extra false argument.
            var cloned = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone);
            ImposeActionOnFilter(cloned, template);
            return cloned;
        }

        public Filter ImposeActionOnFilter(Filter filter, Filter template)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }
            // Works on a deep copy of the template. The rows, street details and hand strength
            // attached to filter are therefore the copy's, and the dialog's template is never
            // modified.
            template = new ObjectCopierProto().Clone(template);
            foreach (var templateStreetRows in template.Streets)
            {
                if (templateStreetRows.ActionRows.Count > 0)
                {
                    List<ActionRow> ftRows = templateStreetRows.ActionRows;
                    List<ActionRow> currentRows = filter.GetOrCreateStreetOptions(templateStreetRows.Street).ActionRows;
                    foreach (var actionRow in ftRows)
                    {
                        // Template rows are matched to the filter's rows by index within the same
                        // street. Template rows beyond the filter's row count are appended whole,
                        // and matching rows have their actions imposed.
                        int position = ftRows.IndexOf(actionRow);
                        if (currentRows.Count <= position)
                        {
                            currentRows.Add(actionRow); //temporary action insert for imposing template action in wrong position
                        }
                        else
                        {
                            ImposeAction(actionRow.Actions, currentRows.ElementAt(position).Actions);
                        }
                    }
                }
                // Street details are replaced only when the template's are present and not
                // default.
                if ((templateStreetRows.StreetDetails != null) && (!templateStreetRows.StreetDetails.IsDefault()))
                {
                    filter.GetOrCreateStreetOptions(templateStreetRows.Street).StreetDetails = templateStreetRows.StreetDetails;
                }
            }
            if (template.IsHandOptionsDefault() == false)
            {
                // Hand options are merged. Template keys overwrite or add entries, and keys only
                // the filter has are kept.
                template.HandOptions.ForEach(x => { filter.HandOptions.AddOrSet(x.Key, x.Value); });
            }
            if (!template.HandStregth.IsDefault())
            {
                filter.HandStregth = template.HandStregth;
            }
            return filter;
        }

        /// <summary>
        /// Actions are replaced position by position. Example: template [A,B,C] over filter [X,Y]
        /// gives [A,B,C], and template [A] over [X,Y] gives [A,Y]. Filter actions beyond the
        /// template's length stay unchanged.
        /// </summary>
        public void ImposeAction(List<ActionInFilter> actionsTemplate, List<ActionInFilter> actionsInFilter)
        {
            foreach (var actionInCurrentFilter in actionsTemplate)
            {
                int position = actionsTemplate.IndexOf(actionInCurrentFilter);
                if (actionsInFilter.Count > position)
                {
                    actionsInFilter.RemoveAt(position);
                    actionsInFilter.Insert(position, actionInCurrentFilter);
                }
                else
                {
                    actionsInFilter.Add(actionInCurrentFilter); //temporary action insert for imposing template action in wrong position
                }
            }
        }
    }
}
