/*
 * Edits the bet sizing configuration by wrapping its option list in a list view model, and writes
 * the list back to the model only while it holds at most 63 options.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Config
{
	public class ConfigBetSizingViewModel : ConfigViewModelBase<ConfigBetSizing>
	{
		public ConfigBetSizingViewModel(ConfigBetSizing model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{

		}

		public override void SetModel(ConfigBetSizing model)
		{
			// Each call builds a fresh list view model with its own undo history, so undo steps
			// from before the call are not kept.
			BetSizingOptions = new BetSizingListViewModel(model.BetSizingOptions, new UndoRedoManager());
		}

		public override ConfigBetSizing GetModel(ConfigBetSizing model)
		{
			if (BetSizingOptions.Items.Count <= 63)
			{
				model.BetSizingOptions = BetSizingOptions.GetModel();
			}
			else
			{
				// When there are too many options, the dialog is shown and the model is returned
				// with its previous option list unchanged.
				Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.Config.BetSizingsNotMore63);
			}

			return model;
		}

		#region Properties

		public Common.ListViewModel<BetSizingOption, FilterEditor.BetSizingOptionViewModel> BetSizingOptions
		{
			get { return this.betSizingOptions; }
			set
			{
				this.betSizingOptions = value;
				RaisePropertyChanged("BetSizingOptions");
			}
		}

		#endregion Properties

		#region Fields

		private Common.ListViewModel<BetSizingOption, FilterEditor.BetSizingOptionViewModel> betSizingOptions;

		#endregion Fields
	}
}
