/*
 * Adapts a TextCellContent model for editing, exposing its text, font options, alignment, color
 * ranges and popup assignment as notifying properties. SetModel copies values in while
 * _isInitialized is true, so loading records no undo step, and GetModel writes the current state
 * back into a given or new model. Color ranges and the color filter are built lazily from the base
 * class's Model on first read. After loading, each text change pushes an undo operation that
 * restores the previous text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class TextCellContentViewModel : global::Common.ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel, IHasAlignment
	{
		private readonly UndoRedoManager _undoRedoManager;
		/// <summary>
		/// True only while SetModel runs; the Text setter checks it so values loaded from a model
		/// are not recorded as undoable edits.
		/// </summary>
		private bool _isInitialized = false;
		private string _text;
		private TemplatableViewModel<FontOptions, FontOptionsViewModel> _fontOptions;
		private ListViewModel<ColorRange, ColorRangeViewModel> _colorRangesList;
		private SelectableMultiEntityViewModel<Filter> _filterToGetColors;
		private VerticalAlignment _verticalAlignment;
		private HorizontalAlignment _horizontalAlignment;
		private bool _isPopupAssigned;
		private AssignedPopupDialogViewModel _assignedPopupDialog;
		private string _editableCharBuf;
		private bool _isInEditMode;

		/// <summary>
		/// Text edits are recorded on undoRedoManager (none when it is null).
		/// </summary>
		public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManager, object parent, bool setModel)
			: base(model, false, parent)
		{
			// Must be set before SetModel, because the font options view model built there
			// receives _undoRedoManager and would otherwise get null.
			_undoRedoManager = undoRedoManager;
			if (setModel)
			{
				SetModel(model);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(TextCellContent model)
		{
			_isInitialized = true;
			Text = model?.Text;
			try
			{
				// The model's own font options are used only when IsValid() returns true; a null
				// model, null options or invalid options fall back to FontOptions.Default.
				FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(model?.TemplatableFontOptions?.IsValid() == true ? model.TemplatableFontOptions : new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default), x => new FontOptionsViewModel(x), _undoRedoManager);
			}
			catch (InvalidOperationException)
			{
				// If building from the model's options throws InvalidOperationException, the
				// defaults are used instead, so FontOptions is not left unset.
				FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default), x => new FontOptionsViewModel(x), _undoRedoManager);
			}
			// With a null model, Text becomes null but the alignments and popup flag keep their
			// previous values.
			if (model != null)
			{
				HorizontalAlignment = model.HorizontalAlignment;
				VerticalAlignment = model.VerticalAlignment;
				// Setting this to true may create AssignedPopupDialog from Model.AssignedPopupId,
				// so it runs after the base class holds a model.
				IsPopupAssigned = model.IsPopupAssigned;
			}
			_isInitialized = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TextCellContent GetModel(TextCellContent model)
		{
			if (model == null)
			{
				model = new TextCellContent();
			}

			model.Text = Text;
			model.ColorRanges = ColorRanges?.GetModel();
			// An empty list is stored as null, so the model never carries an empty ColorRanges
			// collection.
			if (model.ColorRanges == null || model.ColorRanges.Count == 0)
			{
				model.ColorRanges = null;
			}

			// No filter, or a filter with no model, is stored as id 0.
			model.ColorRangesDependancyId = FilterToGetColors?.GetModel()?.Id ?? 0;
			model.VerticalAlignment = VerticalAlignment;
			model.HorizontalAlignment = HorizontalAlignment;
			// The flag is saved as true only when a nonzero popup id is chosen; for example,
			// IsPopupAssigned true with id 0 saves false and leaves AssignedPopupId untouched.
			model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
			if(model.IsPopupAssigned)
			{
				model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
			}
			model.TemplatableFontOptions = FontOptions.GetModelOrNull();
			return model;
		}

		public string Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _text;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The old text is copied into a local before _text is overwritten, so the undo
				// lambda restores it; for example, changing "a" to "ab" pushes an operation that
				// sets "a". Assigning an unchanged value records nothing.
				if (_undoRedoManager != null && !_isInitialized && _text != value)
				{
					var textBuf = _text;
					_undoRedoManager.Push(new UndoRedoOperation<TextCellContentViewModel>(x => x.Text = textBuf), this, "");
				}
				_text = value;
				RaisePropertyChanged("Text");
			}
		}

		public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _fontOptions;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_fontOptions = value;
				RaisePropertyChanged("FontOptions");
			}
		}

		public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_colorRangesList == null)
				{
					// Created on first read from the base Model, with an empty list when that
					// model has no ranges.
					_colorRangesList = new ListViewModel<ColorRange, ColorRangeViewModel>(Model.ColorRanges ?? new List<ColorRange>());
				}
				return _colorRangesList;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_colorRangesList = value;
				RaisePropertyChanged("ColorRanges");
			}
		}

		public SelectableMultiEntityViewModel<Filter> FilterToGetColors
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_filterToGetColors == null)
				{
					// Created on first read from the model's stored filter id.
					_filterToGetColors = new SelectableMultiEntityViewModel<Filter>(MultyEntityExtensions.GetEntity<Filter>(Model.ColorRangesDependancyId), true);
				}
				return _filterToGetColors;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_filterToGetColors = value;
				RaisePropertyChanged("FilterToGetColors");
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _verticalAlignment;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_verticalAlignment = value;
				RaisePropertyChanged("VerticalAlignment");
			}
		}

		public HorizontalAlignment HorizontalAlignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _horizontalAlignment;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_horizontalAlignment = value;
				RaisePropertyChanged("HorizontalAlignment");
			}
		}

		public bool IsPopupAssigned
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _isPopupAssigned;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isPopupAssigned = value;
				// The dialog is created only once; turning the flag off keeps it, so turning it on
				// again reuses the earlier selection.
				if (value && AssignedPopupDialog == null)
				{
					AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
				}
				RaisePropertyChanged("IsPopupAssigned");
			}
		}

		public AssignedPopupDialogViewModel AssignedPopupDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _assignedPopupDialog;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_assignedPopupDialog = value;
				RaisePropertyChanged("AssignedPopupDialog");
			}
		}

		/// <summary>
		/// Plain storage with no change notification.
		/// </summary>
		public string EditableCharBuf
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _editableCharBuf;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _editableCharBuf = value;
		}

		public bool IsInEditMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _isInEditMode;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Returns early so an unchanged value raises no notification.
				if (value == _isInEditMode)
				{
					return;
				}

				_isInEditMode = value;
				RaisePropertyChanged("IsInEditMode");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Gives the literal "null" when there is no text.
			return Text ?? "null";
		}
	}
}
