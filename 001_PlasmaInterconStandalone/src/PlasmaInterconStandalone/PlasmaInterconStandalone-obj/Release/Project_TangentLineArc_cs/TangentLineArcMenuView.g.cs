#pragma warning disable 1591

namespace PlasmaInterconStandalone.View {
    
    
    /// <summary>
    /// TangentLineArcMenuView
    /// </summary>
    public partial class TangentLineArcMenuView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 47 "..\..\..\View\TangentLineArcMenuView.xaml"
        internal System.Windows.Controls.TextBox CircleXScreen;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\View\TangentLineArcMenuView.xaml"
        internal System.Windows.Controls.TextBox CircleYScreen;
        
        #line default
        #line hidden
        
        
        #line 59 "..\..\..\View\TangentLineArcMenuView.xaml"
        internal System.Windows.Controls.TextBox RadiusScreen;
        
        #line default
        #line hidden
        
        
        #line 72 "..\..\..\View\TangentLineArcMenuView.xaml"
        internal System.Windows.Controls.TextBox LineXScreen;
        
        #line default
        #line hidden
        
        
        #line 78 "..\..\..\View\TangentLineArcMenuView.xaml"
        internal System.Windows.Controls.TextBox LineYScreen;
        
        #line default
        #line hidden
        
        
        #line 94 "..\..\..\View\TangentLineArcMenuView.xaml"
        internal System.Windows.Controls.TextBox TanXScreen;
        
        #line default
        #line hidden
        
        
        #line 100 "..\..\..\View\TangentLineArcMenuView.xaml"
        internal System.Windows.Controls.TextBox TanYScreen;
        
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
            System.Uri resourceLocater = new System.Uri("/PlasmaInterconStandalone;component/view/tangentlinearcmenuview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\View\TangentLineArcMenuView.xaml"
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
            this.CircleXScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.CircleYScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.RadiusScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.LineXScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.LineYScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 6:
            this.TanXScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 7:
            this.TanYScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
