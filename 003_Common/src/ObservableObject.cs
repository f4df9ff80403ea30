using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// Base for bindable objects: raises PropertyChanged by name, by the calling member's name, or
    /// by a property expression.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Without an argument the name of the calling property is used.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Takes the name from an expression such as () => this.Name.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must name a property", nameof(propertyExpression));

            RaisePropertyChanged(member.Member.Name);
        }
    }
}
