/*
 * A WPF control that holds two pieces of content, a compact one and an expanded one, and tracks
 * whether it is expanded in the IsExpanded property. Its template must supply a Popup named
 * PART_Popup and a ToggleButton named PART_ToggleButton. Once the template is applied, checking
 * the toggle sets IsExpanded to true, and unchecking it or closing the popup sets it back to
 * false. All five properties are dependency properties registered in the static constructor, so
 * they can be bound and styled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.Common
{
    
    public class PopupableDialog : Control
    {
        public static readonly DependencyProperty IsExpandedProperty;
        public static readonly DependencyProperty ContractContentProperty;
        public static readonly DependencyProperty ExpandedContentProperty;
        public static readonly DependencyProperty VerticalOffsetProperty;
        public static readonly DependencyProperty IsHighLightedProperty;

        
        public PopupableDialog()
        {
        }

        
        /// <summary>
        /// Looked up again from the applied template on every access, so this returns null until a
        /// template containing PART_Popup has been applied.
        /// </summary>
        private Popup Popup
        {
            get { return GetTemplateChild("PART_Popup") as Popup; }
        }

        
        private ToggleButton ToggleButton
        {
            get { return GetTemplateChild("PART_ToggleButton") as ToggleButton; }
        }

        
        public bool IsExpanded
        {
            get { return (bool) GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        
        public object ContractContent
        {
            get { return GetValue(ContractContentProperty); }
            set { SetValue(ContractContentProperty, value); }
        }

        
        public object ExpandedContent
        {
            get { return GetValue(ExpandedContentProperty); }
            set { SetValue(ExpandedContentProperty, value); }
        }

        
        public double VerticalOffset
        {
            get { return (double) GetValue(VerticalOffsetProperty); }
            set { SetValue(VerticalOffsetProperty, value); }
        }

        
        public bool IsHighLighted
        {
            get { return (bool) GetValue(IsHighLightedProperty); }
            set { SetValue(IsHighLightedProperty, value); }
        }

        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The handlers only write IsExpanded; nothing here moves the toggle or popup when
            // IsExpanded is set from outside, which is left to the template's bindings.
            ToggleButton.Checked += (sender, args) => IsExpanded = true;
            ToggleButton.Unchecked += (sender, args) => IsExpanded = false;
            // Closing the popup also collapses the control, even when the toggle was not the
            // cause.
            Popup.Closed += (sender, args) => IsExpanded = false;
        }

        static PopupableDialog()
        {
            IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(PopupableDialog), new PropertyMetadata(false));
            ContractContentProperty = DependencyProperty.Register(
                "ContractContent", typeof(object), typeof(PopupableDialog), new PropertyMetadata(null));
            ExpandedContentProperty = DependencyProperty.Register(
                "ExpandedContent", typeof(object), typeof(PopupableDialog), new PropertyMetadata(null));
            // Defaults to 4.0.
            VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(PopupableDialog), new PropertyMetadata(4.0));
            IsHighLightedProperty = DependencyProperty.Register("IsHighLighted", typeof(bool), typeof(PopupableDialog), new PropertyMetadata(false));
        }
    }
}
