#pragma warning disable 1591

namespace PlasmaInterconStandalone.View {
    
    
    /// <summary>
    /// TangentLineArcArcMenuView
    /// </summary>
    public partial class TangentLineArcArcMenuView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 50 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Circle1XScreen;
        
        #line default
        #line hidden
        
        
        #line 56 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Circle1YScreen;
        
        #line default
        #line hidden
        
        
        #line 62 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Circle1RadiusScreen;
        
        #line default
        #line hidden
        
        
        #line 75 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Circle2XScreen;
        
        #line default
        #line hidden
        
        
        #line 81 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Circle2YScreen;
        
        #line default
        #line hidden
        
        
        #line 87 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Circle2RadiusScreen;
        
        #line default
        #line hidden
        
        
        #line 103 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Tan1XScreen;
        
        #line default
        #line hidden
        
        
        #line 109 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Tan1YScreen;
        
        #line default
        #line hidden
        
        
        #line 126 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Tan2XScreen;
        
        #line default
        #line hidden
        
        
        #line 132 "..\..\..\View\TangentLineArcArcMenuView.xaml"
        internal System.Windows.Controls.TextBox Tan2YScreen;
        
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
            System.Uri resourceLocater = new System.Uri("/PlasmaInterconStandalone;component/view/tangentlinearcarcmenuview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\View\TangentLineArcArcMenuView.xaml"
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
            this.Circle1XScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.Circle1YScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.Circle1RadiusScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.Circle2XScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.Circle2YScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 6:
            this.Circle2RadiusScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 7:
            this.Tan1XScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 8:
            this.Tan1YScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 9:
            this.Tan2XScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 10:
            this.Tan2YScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
