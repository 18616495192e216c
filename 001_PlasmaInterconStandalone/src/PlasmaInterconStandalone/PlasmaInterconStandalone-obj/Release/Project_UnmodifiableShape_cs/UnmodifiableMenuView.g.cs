#pragma warning disable 1591

namespace PlasmaInterconStandalone.View {
    
    
    /// <summary>
    /// UnmodifiableMenuView
    /// </summary>
    public partial class UnmodifiableMenuView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 44 "..\..\..\View\UnmodifiableMenuView.xaml"
        internal System.Windows.Controls.TextBox GroupName;
        
        #line default
        #line hidden
        
        
        #line 123 "..\..\..\View\UnmodifiableMenuView.xaml"
        internal System.Windows.Controls.TextBox FeedrateOverridePercentScreen;
        
        #line default
        #line hidden
        
        
        #line 153 "..\..\..\View\UnmodifiableMenuView.xaml"
        internal System.Windows.Controls.TextBox LeadInLengthOrRadiusScreen;
        
        #line default
        #line hidden
        
        
        #line 171 "..\..\..\View\UnmodifiableMenuView.xaml"
        internal System.Windows.Controls.TextBox LeadOutLengthOrRadiusScreen;
        
        #line default
        #line hidden
        
        
        #line 189 "..\..\..\View\UnmodifiableMenuView.xaml"
        internal System.Windows.Controls.TextBox OverCutDistanceScreen;
        
        #line default
        #line hidden
        
        
        #line 219 "..\..\..\View\UnmodifiableMenuView.xaml"
        internal System.Windows.Controls.Button Kerf;
        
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
            System.Uri resourceLocater = new System.Uri("/PlasmaInterconStandalone;component/view/unmodifiablemenuview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\View\UnmodifiableMenuView.xaml"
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
            this.GroupName = ((System.Windows.Controls.TextBox)(target));
            return;
            case 2:
            this.FeedrateOverridePercentScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 3:
            this.LeadInLengthOrRadiusScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.LeadOutLengthOrRadiusScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.OverCutDistanceScreen = ((System.Windows.Controls.TextBox)(target));
            return;
            case 6:
            this.Kerf = ((System.Windows.Controls.Button)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
