/*
 * Builds the text of a statistic's formula by appending tokens to one string and records the id of
 * each filter the formula uses, then turns both into a StatisticalExpression or a named
 * ExpressionStat. Every fluent member changes this same instance and returns it, so the text
 * follows call order exactly, and only the `_` method adds grouping. Filter references go through
 * AddFunction, which keeps the text and the id list in step, while operators and numbers add text
 * only. The higher-level helpers either compose these calls or swap every referenced filter for a
 * derived one.
 */
namespace ZenreVex.Model
{
	#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using global::Common;

using ZenreVex.Common;
using ZenreVex.Packages;
using ZenreVex.Poker;

using MultyEntityExtensions = ZenreVex.Common.MultyEntityExtensions;

#endregion

	public partial class ExpressionBuilder
	{
		/// <summary>
		/// Formula text so far; for example, Cases(5).Divide.Opps(5) leaves "Cases(5) / Opps(5)".
		/// </summary>
		private string _expression;

		/// <summary>
		/// Ids of referenced filters in order of appearance, duplicates kept; Build copies them
		/// into the expression.
		/// </summary>
		private List<int> _argumentIds;

		/// <summary>
		/// Name BuildStat uses when it gets no name argument; it stays null until Name or the stat
		/// constructor sets it.
		/// </summary>
		private string _changedName;

		public ExpressionBuilder()
		{
			_expression = string.Empty;
			_argumentIds = new List<int>();
		}

		/// <summary>
		/// Continues the formula of the stat, under the stat's name.
		/// </summary>
		public ExpressionBuilder(ExpressionStat stat)
		{
			// A missing Expression gives empty text and an empty list; ToList gives this builder
			// its own list to append to.
			_expression = stat.Expression?.Value ?? string.Empty;
			_argumentIds = stat.Expression?.FiltersIds?.ToList() ?? new List<int>();
			_changedName = stat.Name;
		}

		#region Static Fields and Constants

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ExpressionBuilder Clone(ExpressionStat stat)
		{
			if(stat == null)
				throw new ArgumentNullException(nameof(stat));

			// Starts from the stat returned by the Factory's CloneObject, which is resolved
			// through Workflow, so the builder continues that returned stat's formula and name.
			return new ExpressionBuilder(Workflow.GetOrThrow<Factory<ExpressionStat>>().CloneObject(stat));
		}

		#endregion

		/// <summary>
		/// Adds only the padded operator, so the caller must append the right operand next.
		/// </summary>
		public ExpressionBuilder And
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return AddBinaryOperation("&&");
			}
		}

		public ExpressionBuilder Or
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return AddBinaryOperation("||");
			}
		}

		/// <summary>
		/// Same operator as MultiplyBy, but the caller supplies the right operand.
		/// </summary>
		public ExpressionBuilder Times
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return AddBinaryOperation("*");
			}
		}

		/// <summary>
		///     Sets the name of resulting statistic
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Name(string name)
		{
			_changedName = name;

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder ChangeName(Func<string, string> func)
		{
			// The current name, which may be null, is passed to func, so func must handle null.
			return Name(func(_changedName));
		}

		#region Parameters Functions

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Cases(StatBuilder builder)
		{
			// Each StatBuilder overload calls Build and uses the resulting Id.
			return Cases(builder.Build().Id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonHandCases(StatBuilder builder)
		{
			return WonHandCases(builder.Build().Id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WentToSDCases(StatBuilder builder)
		{
			return WentToSDCases(builder.Build().Id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonHandAtSDCases(StatBuilder builder)
		{
			return WonHandAtSDCases(builder.Build().Id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Value(int filterId)
		{
			return AddFunction("Value", filterId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Cases(int filterId)
		{
			return AddFunction("Cases", filterId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Opps(int filterId)
		{
			return AddFunction("Opps", filterId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonHandCases(int filterId)
		{
			return AddFunction("WonHandCases", filterId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WentToSDCases(int filterId)
		{
			return AddFunction("WentToSDCases", filterId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonHandAtSDCases(int filterId)
		{
			return AddFunction("WonHandAtSDCases", filterId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Value(string filterName)
		{
			return AddFunction("Value", filterName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Cases(string filterName)
		{
			return AddFunction("Cases", filterName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Opps(string filterName)
		{
			return AddFunction("Opps", filterName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonHandCases(string filterName)
		{
			return AddFunction("WonHandCases", filterName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WentToSDCases(string filterName)
		{
			return AddFunction("WentToSDCases", filterName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonHandAtSDCases(string filterName)
		{
			return AddFunction("WonHandAtSDCases", filterName);
		}

		#endregion

		#region Numric Operations

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder DivideBy(double value)
		{
			// DivideBy(4) appends " / " and then " 4", giving "... /  4"; the number is formatted
			// by string.Format with the current culture.
			return AddBinaryOperation("/").AddNumber(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder MultiplyBy(double value)
		{
			return AddBinaryOperation("*").AddNumber(value);
		}

		/// <summary>
		/// Appends " *  100", which turns a ratio into a percentage.
		/// </summary>
		public ExpressionBuilder MultiplyBy100
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MultiplyBy(100);
			}
		}

		public ExpressionBuilder Plus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return AddBinaryOperation("+");
			}
		}

		public ExpressionBuilder Divide
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return AddBinaryOperation("/");
			}
		}

		#endregion

		#region Braces

		/// <summary>
		/// Wraps whatever func appends in parentheses; func must append to the instance it
		/// receives, because its return value is ignored. Nested calls nest the parentheses.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder _
			(Func<ExpressionBuilder, ExpressionBuilder> func)
		{
			_expression += "(";

			func(this);

			_expression += ")";

			return this;
		}

		#endregion

		#region Add Functions

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder AddFunction
			(string functionName, string filterName)
		{
			// Looks the filter up by name in the Repository resolved through Workflow and then
			// uses its Id.
			return AddFunction(functionName, Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(filterName).Id);
		}

		#endregion

		#region Service Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		ExpressionBuilder
		AddFunction(string functionName, int id)
		{
			// The id is recorded together with its text, so the arguments match the text.
			_argumentIds.Add(id);

			// ("Cases", 12) appends "Cases(12)" with no leading space; the "(id)" form is what the
			// 3Bet rewrites search for.
			_expression += string.Format("{0}({1})", functionName, id);

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		ExpressionBuilder
		AddBinaryOperation(string operation)
		{
			_expression += string.Format(" {0} ", operation);

			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		ExpressionBuilder
		AddNumber(double value)
		{
			_expression += string.Format(" {0}", value);

			return this;
		}

		#endregion

		#region StatisticalExpression Builder

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatisticalExpression Build()
		{
			// Builds from the current text and a copy of the ids, so later changes to the builder
			// do not change the array.
			return new StatisticalExpression(_expression, _argumentIds.ToArray());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionStat BuildStat(string name = null)
		{
			// An explicit name overrides the stored one.
			ExpressionStat stat = new ExpressionStat(Build())
			{
				Name = name ?? _changedName
			};

			if(stat.Name == null)
				throw new InvalidOperationException("Name is not defined");

			// Each call gets a new id, so two calls give two stats over the same formula.
			stat.Id = IdHelper.GenerateUniqueId();

			return stat;
		}

		#endregion

		#region Statistics

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonPercent(string filterName)
		{
			return WonPercent(Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(filterName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder WonPercent(Filter filter)
		{
			// The stat's name is the filter's name with " & Won" added through PackageNameHelper.
			string name = PackageNameHelper.AddSuffix(filter.Name, " & Won");

			// If the filter's last player action is already a call, that filter is used as is.
			// Otherwise a copy named "... & Faced Action" is built: on its last street, the first
			// action row gets a Call, and a copy of that row, taken before the Call is added and
			// given a Raise, is appended as a new row.
			int filterId = filter.IsLastPlayersActionCall().Value 
				? filter.Id 
				: Filter.Clone(filter.Name)
					.To(PackageNameHelper.AddSuffix(filter.Name, " & Faced Action"), false)
					.Change( f =>
					{
						ActionRow raiseRow = f.Streets.Last().ActionRows[0].CloneByProto();
						raiseRow.Actions.Add(new ActionInFilter(ActionTypes.Raise, false, null));
						f.Streets.Last().ActionRows[0].Actions.Add(new ActionInFilter(ActionTypes.Call, false, null));
						f.Streets.Last().ActionRows.Add(raiseRow);
					})
					.Build().Id;


			// The denominator refers to the filter by name, so in the cloned case it finds the
			// filter built just above.
			string useToDivideFilterName = filter.IsLastPlayersActionCall().Value
				? filter.Name
				: PackageNameHelper.AddSuffix(filter.Name, " & Faced Action");


			// Appends "WonHandCases(a) / Cases(b) *  100" after any existing text and sets the
			// name.
			var res= 
			Name(name)
				.WonHandCases(filterId)
				.Divide
				.Cases(useToDivideFilterName)
				.MultiplyBy100;

			return res;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder CasesDividedByOpps(Filter filter1, Filter filter2)
		{
			// For filters a and b this gives "(Cases(a) + Cases(b)) / (Opps(a) + Opps(b)) *  100".
			return
				_(x => x.Cases(filter1.Id).Plus.Cases(filter2.Id))
					.Divide
					._(x => x.Opps(filter1.Id).Plus.Opps(filter2.Id)).MultiplyBy100;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder CasesDividedByOpps(string filter1, string filter2, string filter3)
		{
			// Each name is looked up separately; any lookup can throw.
			return CasesDividedByOpps
				(
					Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(filter1),
					Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(filter2),
					Workflow.GetOrThrow<Repository<Filter>>().FindOrThrow(filter3)
				);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder CasesDividedByOpps(StatBuilder filter1, StatBuilder filter2, StatBuilder filter3)
		{
			return CasesDividedByOpps(filter1.Build(), filter2.Build(), filter3.Build());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder CasesDividedByOpps(Filter filter1, Filter filter2, Filter filter3)
		{
			return
				_(x => x.Cases(filter1.Id).Plus.Cases(filter2.Id).Plus.Cases(filter3.Id))
					.Divide
					._(x => x.Opps(filter1.Id).Plus.Opps(filter2.Id).Plus.Opps(filter3.Id)).MultiplyBy100;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder Raise1stTo3Bet()
		{
			// For each distinct referenced filter, this builds a Raised1stTo3Bet copy and replaces
			// every "(oldId)" in the text with "(newId)".
			List<int> idToCheck = new List<int>();

			foreach(int item in _argumentIds.Distinct())
			{
				Filter f = item.GetEntityOrThrow<Filter>();

				Filter newFilter = Filter.Clone(f, null).Raised1stTo3Bet().Build();

				idToCheck.Add(newFilter.Id);

				_expression = _expression.Replace(String.Format("({0})", f.Id), String.Format("({0})", newFilter.Id));
			}

			// The new list holds one id per distinct old id, in order of first appearance, so
			// duplicates collapse.
			_argumentIds = idToCheck;

			// The name must already be set, because Replace is called on it.
			return this.ChangeName(x => x.Replace("Raised 1st", "Did 3Bet"));
		}

		/// <summary>
		/// This follows the same pattern as Raise1stTo3Bet, with CallRaiseToCall3Bet copies and a
		/// "Called Raise" to "Called 3Bet" rename.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExpressionBuilder CallRaiseToCall3Bet()
		{
			List<int> idToCheck = new List<int>();

			foreach(int item in _argumentIds.Distinct())
			{
				Filter f = item.GetEntityOrThrow<Filter>();

				Filter newFilter = Filter.Clone(f, null).CallRaiseToCall3Bet().Build();

				idToCheck.Add(newFilter.Id);

				_expression = _expression.Replace(String.Format("({0})", f.Id), String.Format("({0})", newFilter.Id));
			}

			_argumentIds = idToCheck;

			return this.ChangeName(x => x.Replace("Called Raise", "Called 3Bet"));
		}

		#endregion
	}
}
