using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// One row of filter actions of a street, prepared for checking hands: the actions in order,
    /// the parameters of each read into an ActionParametersHelper, and where the row's last
    /// player action is.
    /// </summary>
    public class ActionInFilterRow
    {
        public ActionInFilterRow(IEnumerable<ActionInFilter> actions)
        {
            Actions = actions.ToList();
            Pars = Actions.Select(x => new ActionParametersHelper(x.Pars ?? new Dictionary<ActionParameters, double>()).Build()).ToList();
            LastPlayersActionIndex = Actions.FindLastIndex(x => x.IsPlayersAction);
        }

        public List<ActionInFilter> Actions { get; }

        /// <summary>
        /// The parameters of Actions[i] are Pars[i].
        /// </summary>
        public List<ActionParametersHelper> Pars { get; }

        /// <summary>
        /// Index of the row's last player action, -1 when the row has none.
        /// </summary>
        public int LastPlayersActionIndex { get; }

        public bool HasPlayersAction => LastPlayersActionIndex >= 0;

        public int Count => Actions.Count;

        public override string ToString()
        {
            return string.Join(", ", Actions);
        }
    }
}
