using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Hud
{
    public class HudMenuView : UserControl, System.Windows.Markup.IComponentConnector
    {
        private bool ___contentLoadedBackingField;

        public HudMenuView()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (___contentLoadedBackingField)
            {
                return;
            }
            ___contentLoadedBackingField = true;
            Uri resourceLocator = new Uri("/ZenreVex;component/hud/controls/hudmenuview.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            ___contentLoadedBackingField = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate __CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }
    }
}
