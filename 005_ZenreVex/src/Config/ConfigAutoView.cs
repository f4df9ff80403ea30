/*
 * Builds a vertical settings form by reflection over the public instance fields of the type in
 * ConfigType, with one row per field. On initialisation each field that is not marked ignored goes
 * through SetupField, which puts a Separator before every row but the first, and then through
 * BuildFieldPanel. BuildFieldPanel docks a resource-text label on the left and picks an editor on
 * the right from the field's type and name. Every editor binds by the field's name to the
 * inherited DataContext, so that context must expose members with the same names. Rows are built
 * only once, so ConfigType must be set before initialisation.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common;
using ZenreVex.Common;

#endregion

namespace ZenreVex.Config
{
    public class ConfigAutoView : System.Windows.Controls.StackPanel
    {
        /// <summary>
        /// Registered with a null default and no change callback, so setting ConfigType after
        /// initialisation does not rebuild the rows.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ConfigTypeProperty = System.Windows.DependencyProperty.Register(nameof(ConfigType), typeof(Type), typeof(ConfigAutoView), new System.Windows.PropertyMetadata(null));

        public Type ConfigType
        {
            get => (Type)GetValue(ConfigTypeProperty);
            set => SetValue(ConfigTypeProperty, value);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // A field without AutoViewAttribute is shown; a field with it is shown only when
            // IsIngored is false. Rows follow the order GetFields returns.
            ConfigType.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(x => !x.HasCustomAttribute<AutoViewAttribute>() || !x.GetCustomAttribute<AutoViewAttribute>().IsIngored).ForEach(SetupField);
        }

        private System.Windows.Controls.DockPanel BuildFieldPanel(System.Reflection.FieldInfo fieldInfo)
        {
            System.Windows.FrameworkElement label = BuildLabelField(fieldInfo.Name).AlignLeftCenter();
            System.Windows.Controls.DockPanel.SetDock(label, System.Windows.Controls.Dock.Left);

            System.Windows.Controls.DockPanel panel = new System.Windows.Controls.DockPanel();
            panel.Children.Add(label);

            // Branch order matters: bools first, then the FontSize name check ahead of the generic
            // number branch, so a double such as OppsFontSize gets the fixed-size list rather than
            // a text box.
            if (fieldInfo.FieldType == typeof(bool))
            {
                // FindResource throws if no SwitchStyle resource is reachable from the
                // application.
                System.Windows.Controls.Primitives.ToggleButton toggleButton = new System.Windows.Controls.Primitives.ToggleButton
                {
                    Style = (System.Windows.Style)System.Windows.Application.Current.FindResource("SwitchStyle")
                }.AlignRightCenter().WithMargin(20, 0, 16, 0).WithDock(System.Windows.Controls.Dock.Right);
                toggleButton.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new System.Windows.Data.Binding(fieldInfo.Name)
                {
                    Mode = System.Windows.Data.BindingMode.TwoWay
                });

                panel.Children.Add(toggleButton);

                return panel;
            }
            // The suffix check is case-sensitive, and any field with this suffix that is not a
            // double stops the build with InvalidOperationException.
            if (fieldInfo.Name.EndsWith("FontSize"))
            {
                if (fieldInfo.FieldType != typeof(double))
                    throw new InvalidOperationException($"Type of {fieldInfo.Name} should be double");

                System.Windows.Controls.ComboBox comboBox = new System.Windows.Controls.ComboBox().AlignRightCenter().WithMargin(20, 0, 0, 0).WithDock(System.Windows.Controls.Dock.Right);
                // SelectedItem is bound two-way against these boxed doubles, so a stored size is
                // shown as selected only when it equals one of the listed values.
                comboBox.ItemsSource = new List<double> { 7, 9, 10, 11, 12, 14, 16, 18, 24, 30, 36, 42 };
                comboBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new System.Windows.Data.Binding(fieldInfo.Name)
                {
                    Mode = System.Windows.Data.BindingMode.TwoWay
                });

                panel.Children.Add(comboBox);

                return panel;
            }
            if (fieldInfo.FieldType == typeof(int) || fieldInfo.FieldType == typeof(double))
            {
                // Finds the view model by naming convention. For ConfigDataViewGeneral this is
                // ZenreVex.Config.ConfigDataViewGeneralViewModel. When no such type resolves, the
                // null result falls through to the text box.
                Type type = Type.GetType($"ZenreVex.Config.{ConfigType.Name}ViewModel");
                // A property named Available plus the field name, such as
                // AvailableMaxOppsToShowOpps, turns the number into a pick list.
                PropertyInfo availablePropertyInfo = type?.GetProperties()?.FirstOrDefault(x => x.Name == $"Available{fieldInfo.Name}");
                if (availablePropertyInfo != null)
                {
                    System.Windows.Controls.ComboBox comboBox = new System.Windows.Controls.ComboBox().AlignRightCenter()
                        .WithMargin(20, 0, 0, 0).WithDock(System.Windows.Controls.Dock.Right);
                    // Reflection only decides whether a combo box is used. The choices themselves
                    // are bound by name from the DataContext at run time and flow one way.
                    comboBox.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding(availablePropertyInfo.Name)
                    {
                        Mode = System.Windows.Data.BindingMode.OneWay
                    });
                    comboBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new System.Windows.Data.Binding(fieldInfo.Name)
                    {
                        Mode = System.Windows.Data.BindingMode.TwoWay
                    });
                    panel.Children.Add(comboBox);

                    return panel;
                }

                System.Windows.Controls.TextBox tb = new System.Windows.Controls.TextBox().AlignRightCenter().WithMargin(20, 0, 0, 0).WithDock(System.Windows.Controls.Dock.Right);

                // The binding targets the attached behaviour's Value property rather than Text, so
                // the behaviour converts between text and number.
                // UpdateSourceTrigger.PropertyChanged writes each accepted change back immediately
                // instead of waiting for focus loss.
                if (fieldInfo.FieldType == typeof(double))
                    ZenreVex.Common.DoubleTextBoxBehavior.SetEnable(tb, true);
                else if (fieldInfo.FieldType == typeof(int))
                    ZenreVex.Common.IntTextBoxBehavior.SetEnable(tb, true);

                tb.SetBinding(fieldInfo.FieldType == typeof(double) ? DoubleTextBoxBehavior.ValueProperty : IntTextBoxBehavior.ValueProperty, new System.Windows.Data.Binding(fieldInfo.Name)
                {
                    Mode = System.Windows.Data.BindingMode.TwoWay,
                    UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });
                tb.MinWidth = 25;

                // Matches any casing of the suffix, for example a name ending InBB, and puts a
                // "bb" unit text after the box.
                if (fieldInfo.Name.ToLower().EndsWith("inbb"))
                {
                    panel.Children.Add(new System.Windows.Controls.StackPanel
                    {
                        Orientation = System.Windows.Controls.Orientation.Horizontal
                    }.WithChildren(tb.AlignLeftCenter(),
                    new System.Windows.Controls.TextBlock
                    {
                        Text = "bb"
                    }.AlignLeftCenter().WithMargin(8, 0, 0, 0)).WithDock(System.Windows.Controls.Dock.Right).AlignRightCenter());

                    return panel;
                }
                panel.Children.Add(tb);
                return panel;
            }
            // Colour fields are strings with a "Brush" suffix; the view model holds a
            // ColorPickerViewModel under the same name.
            if (fieldInfo.FieldType == typeof(string) && fieldInfo.Name.EndsWith("Brush"))
            {
                ZenreVex.Common.ColorPickerView colorPickerView = new ZenreVex.Common.ColorPickerView().AlignRightCenter()
                        .WithMargin(20, 0, 0, 0).WithDock(System.Windows.Controls.Dock.Right);
                // Binding by path string replaces the picker's inherited DataContext with the
                // member named like the field.
                colorPickerView.SetBinding(System.Windows.FrameworkElement.DataContextProperty, fieldInfo.Name);
                panel.Children.Add(colorPickerView);

                return panel;
            }
            // Any other type/name combination throws here, which aborts initialisation of the
            // whole view.
            throw new NotImplementedException();
        }

        private System.Windows.FrameworkElement BuildLabelField(string fieldName)
        {
            // Label text comes from the Config resource string with the same name as the field; a
            // missing string makes GetProperty return null and throws.
            System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock { Text = (string)typeof(Properties.Config).GetProperty(fieldName).GetValue(null), MaxWidth = 450, TextWrapping = System.Windows.TextWrapping.Wrap };

            // An optional "<Field>Description" resource string adds a help tooltip next to the
            // label.
            PropertyInfo descriptionProperty = typeof(Properties.Config).GetProperty(fieldName + "Description");
            // The tooltip content is the raw description string.
            if (descriptionProperty != null)
                return new System.Windows.Controls.StackPanel
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal
                }.WithChildren(textBlock,
                        new HelpToolTip
                        {
                            ToolTip = descriptionProperty.GetValue(null)
                        }.WithMargin(4, 0, 0, 0).AlignLeftCenter());

            return textBlock;
        }

        private void SetupField(FieldInfo fieldInfo)
        {
            // The first row gets no separator, so separators only ever appear between rows.
            if (Children.Count > 0) // Add separator between main items
                Children.Add(new System.Windows.Controls.Separator());

            // Rows stretch to the panel width, which keeps docked editors on the right edge.
            Children.Add(BuildFieldPanel(fieldInfo).AlignToStretchCenter());
        }
    }
}
