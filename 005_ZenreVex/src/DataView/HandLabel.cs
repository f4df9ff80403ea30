/*
 * Holds a label's display colour and title as two public string fields, with no behaviour of its
 * own.
 */
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    ///     Класс-контейнер для хэндлейбла
    /// </summary>
    public class HandLabel
    {
        #region Constructors

        #endregion

        #region Time&SpaceHacks

        public string Color;
        public string Title;

        #endregion
    }
}
