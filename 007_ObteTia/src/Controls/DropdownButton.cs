/*
 * Provides a WPF control whose template supplies a popup (PART_Popup) and a toggle button
 * (PART_ToggleButton), and keeps three states in step: the IsOpened dependency property, the
 * popup's IsOpen and the toggle's checked state. Setting IsOpened pushes the value into the popup
 * through OnIsOpenedChanged. Checking or unchecking the toggle opens or closes the popup, and the
 * popup's Opened and Closed events write back to IsOpened. Two public flags stop these two paths
 * from feeding each other. The sync only works after OnApplyTemplate has run; before that, the
 * popup lookup is null and IsOpened changes only store the value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObteTia.Controls
{
    public class DropdownButton : Control
    {
        public static readonly DependencyProperty SelectedContentProperty = DependencyProperty.Register("SelectedContent", typeof(UIElement), typeof(DropdownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty DropdownContentProperty = DependencyProperty.Register("DropdownContent", typeof(UIElement), typeof(DropdownButton), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false, and every change runs OnIsOpenedChanged.
        /// </summary>
        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened", typeof(bool), typeof(DropdownButton), new PropertyMetadata(false, OnIsOpenedChanged));

        public static readonly DependencyProperty PopupStyleProperty = DependencyProperty.Register("PopupStyle", typeof(Style), typeof(DropdownButton), new PropertyMetadata(null));

        /// <summary>
        /// This and IsDropDownButtonEnabled default to true, unlike the other properties, which
        /// default to null.
        /// </summary>
        public static readonly DependencyProperty IsSelectedContentUnderlinedProperty = DependencyProperty.Register("IsSelectedContentUnderlined", typeof(bool), typeof(DropdownButton), new PropertyMetadata(true));

        public static readonly DependencyProperty ToggleButtonStyleProperty = DependencyProperty.Register("ToggleButtonStyle", typeof(Style), typeof(DropdownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsDropDownButtonEnabledProperty = DependencyProperty.Register("IsDropDownButtonEnabled", typeof(bool), typeof(DropdownButton), new PropertyMetadata(true));

        /// <summary>
        /// True only while a popup Opened or Closed handler is writing IsOpened, so that
        /// OnIsOpenedChanged leaves the popup alone.
        /// </summary>
        public bool IsHandlingPopupOpenedEvent;

        /// <summary>
        /// True only while OnIsOpenedChanged is writing popup.IsOpen, so that the Opened and Closed
        /// handlers skip writing IsOpened back.
        /// </summary>
        public bool IsHandlingIsOpendChangedEven;

        /// <summary>
        /// Re-read from the applied template on each access; it is null before a template is
        /// applied or when the template has no part by that name.
        /// </summary>
        private Popup popup => (Popup)GetTemplateChild("PART_Popup");

        private ToggleButton ToggleButton => (ToggleButton)GetTemplateChild("PART_ToggleButton");

        public UIElement SelectedContent
        {
            get { return (UIElement)GetValue(SelectedContentProperty); }
            set { SetValue(SelectedContentProperty, value); }
        }

        public UIElement DropdownContent
        {
            get { return (UIElement)GetValue(DropdownContentProperty); }
            set { SetValue(DropdownContentProperty, value); }
        }

        public bool IsOpened
        {
            get { return (bool)GetValue(IsOpenedProperty); }
            set { SetValue(IsOpenedProperty, value); }
        }

        public Style PopupStyle
        {
            get { return (Style)GetValue(PopupStyleProperty); }
            set { SetValue(PopupStyleProperty, value); }
        }

        public bool IsSelectedContentUnderlined
        {
            get { return (bool)GetValue(IsSelectedContentUnderlinedProperty); }
            set { SetValue(IsSelectedContentUnderlinedProperty, value); }
        }

        public Style ToggleButtonStyle
        {
            get { return (Style)GetValue(ToggleButtonStyleProperty); }
            set { SetValue(ToggleButtonStyleProperty, value); }
        }

        public bool IsDropDownButtonEnabled
        {
            get { return (bool)GetValue(IsDropDownButtonEnabledProperty); }
            set { SetValue(IsDropDownButtonEnabledProperty, value); }
        }

        /// <summary>
        /// Example: code sets IsOpened to true, so IsHandlingIsOpendChangedEven is set,
        /// popup.IsOpen becomes true, and an Opened event raised during that write is ignored. If
        /// the change came from the popup's own handler, IsHandlingPopupOpenedEvent is already true
        /// and the popup is not touched.
        /// </summary>
        public static void OnIsOpenedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropdownButton dropdownButton = (DropdownButton)d;
            if (dropdownButton != null && dropdownButton.popup != null && !dropdownButton.IsHandlingPopupOpenedEvent)
            {
                dropdownButton.IsHandlingIsOpendChangedEven = true;
                dropdownButton.popup.IsOpen = (bool)e.NewValue;
                dropdownButton.IsHandlingIsOpendChangedEven = false;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Captured once, so the toggle handlers below act on the popup found when the template
            // was applied.
            Popup popup = this.popup;
            // The IsOpen checks here and below avoid setting the popup to the state it is already
            // in.
            ToggleButton.Checked += delegate
            {
                if (popup != null && !popup.IsOpen)
                {
                    popup.IsOpen = true;
                }
            };
            ToggleButton.Unchecked += delegate
            {
                if (popup != null && popup.IsOpen)
                {
                    popup.IsOpen = false;
                }
            };
            // Opening the popup by any path other than OnIsOpenedChanged, such as the toggle, is
            // reflected into IsOpened here.
            popup.Opened += delegate
            {
                if (!IsHandlingIsOpendChangedEven)
                {
                    IsHandlingPopupOpenedEvent = true;
                    IsOpened = true;
                    IsHandlingPopupOpenedEvent = false;
                }
            };
            // Mirrors the Opened handler, so that closing the popup resets IsOpened to false.
            popup.Closed += delegate
            {
                if (!IsHandlingIsOpendChangedEven)
                {
                    IsHandlingPopupOpenedEvent = true;
                    IsOpened = false;
                    IsHandlingPopupOpenedEvent = false;
                }
            };
        }
    }
}
