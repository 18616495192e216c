#pragma warning disable 1591

namespace PlasmaInterconStandalone.View {
    
    
    /// <summary>
    /// TriangleOtherMenuView
    /// </summary>
    public partial class TriangleOtherMenuView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 47 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox AXValueScreen;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox AYValueScreen;
        
        #line default
        #line hidden
        
        
        #line 59 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox AAngleScreen;
        
        #line default
        #line hidden
        
        
        #line 72 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox BXValueScreen;
        
        #line default
        #line hidden
        
        
        #line 78 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox BYValueScreen;
        
        #line default
        #line hidden
        
        
        #line 84 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox BAngleScreen;
        
        #line default
        #line hidden
        
        
        #line 97 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox CXValueScreen;
        
        #line default
        #line hidden
        
        
        #line 103 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox CYValueScreen;
        
        #line default
        #line hidden
        
        
        #line 109 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox CAngleScreen;
        
        #line default
        #line hidden
        
        
        #line 123 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox LengthABScreen;
        
        #line default
        #line hidden
        
        
        #line 129 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox LengthBCScreen;
        
        #line default
        #line hidden
        
        
        #line 135 "..\..\..\View\TriangleOtherMenuView.xaml"
        internal System.Windows.Controls.TextBox LengthCAScreen;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PlasmaInterconStandalone;component/view/triangleothermenuview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\View\TriangleOtherMenuView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.AXValueScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.AYValueScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.AAngleScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.BXValueScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.BYValueScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 6:
            this.BAngleScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 7:
            this.CXValueScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 8:
            this.CYValueScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 9:
            this.CAngleScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 10:
            this.LengthABScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 11:
            this.LengthBCScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 12:
            this.LengthCAScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
