#pragma warning disable 1591

namespace PlasmaInterconStandalone.View.EventList {
    
    
    /// <summary>
    /// PlasmaEventList
    /// </summary>
    public partial class PlasmaEventList : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        #line 20 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
        internal System.Windows.Controls.Border LeftColBord;
        
        #line default
        #line hidden
        
        
        #line 23 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
        internal System.Windows.Controls.ScrollViewer InstructionList;
        
        #line default
        #line hidden
        
        
        #line 27 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
        internal System.Windows.Controls.ColumnDefinition InstruCol0;
        
        #line default
        #line hidden
        
        
        #line 28 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
        internal System.Windows.Controls.ColumnDefinition InstruCol1;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
        internal System.Windows.Controls.ColumnDefinition InstruCol2;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
        internal System.Windows.Controls.ColumnDefinition InstruCol3;
        
        #line default
        #line hidden
        
        
        #line 31 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
        internal System.Windows.Controls.ColumnDefinition InstruCol4;
        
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
            System.Uri resourceLocater = new System.Uri("/PlasmaInterconStandalone;component/view/eventlist/plasmaeventlist.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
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
            this.LeftColBord = ((System.Windows.Controls.Border)(target));
            return;
            case 2:
            this.InstructionList = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 3:
            this.InstruCol0 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 4:
            this.InstruCol1 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 5:
            this.InstruCol2 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 6:
            this.InstruCol3 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            case 7:
            this.InstruCol4 = ((System.Windows.Controls.ColumnDefinition)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 8:
            
            #line 60 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.ContentControl)(target)).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Event_Click);
            
            #line default
            #line hidden
            
            #line 61 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.ContentControl)(target)).MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.Event_DoubleClick);
            
            #line default
            #line hidden
            break;
            case 9:
            
            #line 63 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Collapse_Group_Click);
            
            #line default
            #line hidden
            break;
            case 10:
            
            #line 64 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Expand_Group_Click);
            
            #line default
            #line hidden
            break;
            case 11:
            
            #line 65 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.Copy_Click);
            
            #line default
            #line hidden
            break;
            case 12:
            
            #line 66 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.Cut_Click);
            
            #line default
            #line hidden
            break;
            case 13:
            
            #line 67 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.Paste_Click);
            
            #line default
            #line hidden
            break;
            case 14:
            
            #line 68 "..\..\..\..\View\EventList\PlasmaEventList.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.Group_Click);
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591
