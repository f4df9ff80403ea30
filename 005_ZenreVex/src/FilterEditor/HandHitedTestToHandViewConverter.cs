using System;
using System.Globalization;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Привоит тест HandHitedTest к UI элементу (отображение в таблице данных)
    /// </summary>
    public class HandHitedTestToHandViewConverter : MarkupConverter
    {
        /// <summary>
        /// Builds a new HandView on every conversion, passing both the hand and the matched player.
        /// The value must be a HandHitedTest, or the cast throws.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var vm = (HandHitedTest) value;
            return new HandView(HandViewProps.Create(vm.Hand).Player(vm.HitedPlayer).Build());
        }
    }
}
