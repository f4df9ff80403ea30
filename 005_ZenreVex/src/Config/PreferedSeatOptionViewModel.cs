/*
 * Holds one preferred-seat choice for a given table size, copies both values from and back to the
 * model, and offers seat numbers 1 through the table size for selection.
 */
using System.Collections.Generic;
using Common;

namespace ZenreVex.Config
{
	public class PreferedSeatOptionViewModel : ViewModelBase<PreferedSeatOption>
	{
		#region short

		public PreferedSeatOptionViewModel(PreferedSeatOption model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		#endregion short

		#region Overridden

		public override void SetModel(PreferedSeatOption model)
		{
			this.TableSize = model.TableSize;

			this.PreferedSeat = model.PreferedSeat;

			// Seats are numbered from 1, so a TableSize of 6 gives 1 to 6, and a size of 0 or less
			// gives an empty list. The list is built only here, so later TableSize changes do not
			// rebuild it.
			this.AvailableSeats = new List<int>();
			for (int i = 1; i <= this.TableSize; i++)
			{
				this.AvailableSeats.Add(i);
			}
		}

		public override PreferedSeatOption GetModel(PreferedSeatOption model)
		{
			model.TableSize = this.TableSize;
			model.PreferedSeat = this.PreferedSeat;

			return model;
		}

		#endregion Overridden

		#region Properties

		/// <summary>
		/// Gets or sets available tables seats.
		/// </summary>
		public List<int> AvailableSeats { get; set; }

		public int TableSize
		{
			get { return this.tableSize; }
			set
			{
				this.tableSize = value;
				RaisePropertyChanged("TableSize");
			}
		}

		public int PreferedSeat
		{
			get { return this.preferedSeat; }
			set
			{
				this.preferedSeat = value;
				RaisePropertyChanged("PreferedSeat");
			}
		}

		#endregion Properties

		#region Fields

		private int tableSize;
		private int preferedSeat;

		#endregion Fields
	}
}
