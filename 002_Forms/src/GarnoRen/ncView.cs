/*
 * Hosts a 3D toolpath viewer inside a WinForms control: G-code text or a ready move list is
 * processed by an ncJob against an ncMachine kinematic model, then drawn by a BeldeNia.View.ncView
 * renderer inside an OpenTK GL child control. Start must run first, because it creates the
 * renderer, the machine, the job and the GL control; many public methods return early while View
 * is null. Loading is chained through events: LoadFile calls Job.ProcessAsync, the job's end and
 * kill handlers reload the job into the renderer, and the renderer's EndLoading handler resets the
 * selection to the home position and raises FileLoaded. Selection, stepping and simulation all
 * share CurrentP, CurrentA and the State field, and the renderer's Refresh event advances the
 * simulation by one step per tick. Display options live in a static ViewOpts object, so every
 * instance of the control reads and writes the same settings, while machine-building options
 * gather in WizardParams until a machine is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using BeldeNia;
using BeldeNia.View;

namespace GarnoRen
{
    /// <summary>
    /// The designer-visible properties in the "ncView" category are thin wrappers that read and
    /// write either the shared ViewOpts or the per-instance WizardParams, so changing one at
    /// runtime only shows once UpdateView or UpdateMachine pushes it through.
    /// </summary>
    public class ncView : Control
    {

        /// <summary>
        /// Enumeration of camera view directions
        /// </summary>
        public enum CamView
        {
            /// <summary>
            /// The CameraView property converts this enum to ncViewOptions.CameraView by casting
            /// the integer value, so the order of these members must stay aligned with that enum.
            /// </summary>
            XY,
            YZ,
            XZ,
            XYinv,
            YZinv,
            XZinv,
            ISO1,
            ISO2,
            ISO3,
            ISO4,
            COMPASS,
        }

        /// <summary>
        /// Enumeration of camera roll directions
        /// </summary>
        public enum CamRoll
        {
            /// <summary>
            /// Cast by integer value to and from ncViewOptions.CameraRoll in CameraRoll, so the
            /// member order must match that enum.
            /// </summary>
            R0,
            R90,
            R180,
            R270,
        }

        /// <summary>
        /// Enumeration of input type
        /// </summary>
        public enum IsoType
        {
            /// <summary>
            /// Cast by integer value to ncMachine.WizardIsoType in InputType, so adding or
            /// reordering members shifts which input type the machine wizard receives.
            /// </summary>
            GCODE_LIGHT,
            GCODE_EXTENDED,
            GCODE_BMACROS,
            CL_DATA_FILE,
            TCP
        }

        /// <summary>
        /// Enumeration of supported kinematics
        /// </summary>
        public enum MachineType
        {
            /// <summary>
            /// Cast by integer value to ncMachine.WizardMachType in MachType, so the position of
            /// each member decides which kinematics the wizard builds.
            /// </summary>
            XYZ,
            LATHE_XZ_RADIUS,
            LATHE_XZ_DIAMETER,
            XYZA_TABLE,
            XYZB_TABLE,
            XYZC_TABLE,
            XYZA_HEAD,
            XYZB_HEAD,
            XYZC_HEAD,
            XYZAB_TABLE_TABLE,
            XYZBA_TABLE_TABLE,
            XYZAC_TABLE_TABLE,
            XYZBC_TABLE_TABLE,
            XYZAB_TABLE_HEAD,
            XYZBA_TABLE_HEAD,
            XYZAC_TABLE_HEAD,
            XYZBC_TABLE_HEAD,
            XYZAB_HEAD_HEAD,
            XYZBA_HEAD_HEAD,
            XYZAC_HEAD_HEAD,
            XYZBC_HEAD_HEAD,
            PLASMA_XYZ,
            PLASMA_XYZAB,
            PLASMA_XYZBA,
            PLASMA_XYZAC,
            PLASMA_XYZBC,
            LASER_XYZ,
            LASER_XYZAB,
            LASER_XYZBA,
            LASER_XYZAC,
            LASER_XYZBC,
            LASER_TUBE_4A,
            LASER_TUBE_5A,
            PLASMA_TUBE_4A,
            PLASMA_TUBE_5A,
            WATERJET_XYZAC,
            WATERJET_XYZBC
        }

        /// <summary>
        /// definition of the support N/P move definition types
        /// </summary>
        public enum ArcDefinition
        {
            /// <summary>
            /// Cast by integer value to ncMachine.WizzardArcDef in ArcDef, so the order must match
            /// that enum.
            /// </summary>
            AUTO,
            ABSOLUTE,
            RELATIVE
        }

        /// <summary>
        /// The definition of mouses inputs
        /// </summary>
        public enum MouseInputs
        {
            /// <summary>
            /// Each name lists three buttons in the order select, pan, rotate, as the MouseUp and
            /// MouseMove handlers in IniCtrl read them; for example MID_LEFT_RIGHT selects with a
            /// short middle click, pans with the left button and rotates with the right. TOUCH
            /// selects and pans with the left button and has no rotate gesture.
            /// </summary>
            LEFT_MID_RIGHT,
            LEFT_RIGHT_MID,
            MID_LEFT_RIGHT,
            MID_RIGHT_LEFT,
            RIGHT_LEFT_MID,
            RIGHT_MID_LEFT,
            TOUCH
        }

        /// <summary>
        /// The definition of view states
        /// </summary>
        public enum ViewState
        {
            /// <summary>
            /// EDIT allows hover, stepping and picking; SIMULATION is advanced on every renderer
            /// refresh; INPUT blocks stepping, picking and simulation. Nothing in this class
            /// switches to INPUT, so that state is set by callers through State.
            /// </summary>
            EDIT,
            SIMULATION,
            INPUT
        }

        /// <summary>
        /// Selection changed event
        /// SelectionChanged (e.Line, e.Id)
        /// </summary>
        public class SelectionChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Line is the source text line of the selected move and Id its index in Job.MoveList;
            /// both are -1 when the selection is cleared back to the home position.
            /// </summary>
            public int Line;
            public int Id;
            /// <summary>
            /// The constructor takes the id first and the line second, the reverse of the field
            /// order above, so callers must pass them in that order.
            /// </summary>
            public SelectionChangedEventArgs(int id, int line)
            {
                Line = line;
                Id = id;
            }
        }
        public delegate void SelectionChangedEventHandler(object source, SelectionChangedEventArgs e);
        /// <summary>
        /// Raised whenever the selected move changes through stepping, picking or simulation, and
        /// with (-1, -1) when the view returns to the home position.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;
        /// <summary>
        /// A public field rather than a property, so assigning it directly changes mode without the
        /// side effects of PlaySimulation, PauseSimulation or StopSimulation.
        /// </summary>
        [Browsable(false)]
        public ViewState State = ViewState.EDIT;

        /// <summary>
        /// Uses the null-conditional call so raising the event with no subscribers is a no-op.
        /// </summary>
        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Draws a placeholder only before Start: once View exists, the GL child control fills the
        /// client area and does all drawing, so this method returns right after the base call.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A non-null View means Start has run and the GL control covers this control, so
            // nothing more needs painting here.
            if (this.View != null)
            {
                return;
            }

            Rectangle rc = ClientRectangle;
            using (LinearGradientBrush brush = new LinearGradientBrush(rc,
                        BackGroundColorTop, BackGroundColorBot,
                        LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, rc);
            }

            string s = "ncView";
            // Width and Height are integers, so the division is integer division; a 435 by 300
            // control gives a font height of 30.
            float FontHeight = Math.Min(Width, Height) / 10;
            Font f = new Font("Arial", FontHeight);
            SizeF size = e.Graphics.MeasureString(s, f);
            float TextLeft = (this.Width - size.Width) / 2;
            float TextTop = (this.Height - size.Height) / 2;
            // Approximates the perceived brightness of the gradient with the Rec. 709 luminance
            // weights, summing one term per end color and halving the total; a white top (1.0) and
            // black bottom (0.0) average to 0.5, which is not above 0.5, so the text stays white.
            double LumBack = 0.2126 * this.BackGroundColorBot.R / 255 +
                             0.7152 * this.BackGroundColorBot.G / 255 +
                             0.0722 * this.BackGroundColorBot.B / 255;
            LumBack += 0.2126 * this.BackGroundColorTop.R / 255 +
                       0.7152 * this.BackGroundColorTop.G / 255 +
                       0.0722 * this.BackGroundColorTop.B / 255;
            LumBack *= 0.5;
            Brush b = Brushes.White;
            if (LumBack > 0.5) b = Brushes.Black;
            e.Graphics.DrawString(s, f, b, TextLeft, TextTop);

        }

        /// <summary>
        /// Collects the wizard settings exposed as properties (input type, machine type, arc mode,
        /// inverted rotations, remapping); they are only read when a machine is built in Start or
        /// in the wizard branch of UpdateMachine.
        /// </summary>
        private ncMachine.WizardParams WizardParams = new ncMachine.WizardParams();

        /// <summary>
        /// Tool definitions used to resolve tool height compensation and passed to the job through
        /// UpdateToolList; Start replaces it with an empty list, so a list loaded before Start does
        /// not survive it.
        /// </summary>
        List<ncTool> ToolDb;
        /// <summary>
        /// The current machine: its kinematics (Kin), definition (home positions, reference shift,
        /// mode) and lexer all come from here, and UpdateMachine can replace it entirely.
        /// </summary>
        ncMachine Mach;
        /// <summary>
        /// Holds the program text, the processed MoveList, the tool list and the part list; move
        /// ids used throughout this class are indexes into Job.MoveList.
        /// </summary>
        private ncJob Job;

        /// <summary>
        /// The renderer; it is null until Start, and that null is what many methods test to return
        /// early.
        /// </summary>
        private BeldeNia.View.ncView View;
        /// <summary>
        /// The GL surface the renderer draws into; it is created and docked in Start and its events
        /// are wired in IniCtrl.
        /// </summary>
        OpenTK.GLControl Ctrl;

        /// <summary>
        /// Set while the Refresh handler is advancing the simulation, so a refresh that arrives
        /// during a step skips stepping and only invalidates the control.
        /// </summary>
        private bool SimulationRefresh = false;
        /// <summary>
        /// Speed multiplier for simulation stepping; PlaySimulation sets or doubles it, and picking
        /// a move or reaching the end resets it to 1.
        /// </summary>
        private double SimulationSpeed = 1; // %

        /// <summary>
        /// Static, so every ncView instance in the process shares one set of display options; a
        /// color set on one control changes it for the others too.
        /// </summary>
        private static BeldeNia.View.ncViewOptions ViewOpts;
        [Browsable(false)]
        public int JobMaxId
        {
            get
            {
                return Job.MoveList.Count();
            }
        }
        [Browsable(false)]
        public int CurrentId
        {
            get
            {
                return View.SelId;
            }
        }
        [Browsable(false)]
        public int CurrentLine
        {
            get
            {
                if (CurrentId == -1) return -1;
                else return Job.MoveList[CurrentId].Line;
            }
        }
        [Category("ncView")]
        public double RefreshTime
        {
            get
            {
                return ViewOpts.RefreshTime;
            }
            set
            {
                if (value < 15 || value > 240) ViewOpts.RefreshTime = 30;
                else ViewOpts.RefreshTime = value;
            }
        }
        [Category("ncView")]
        public double CompassSize
        {
            get { return ViewOpts.CompassSize; }
            set
            {
                if (value < 0) { ViewOpts.CompassSize = 0.75; }
                else ViewOpts.CompassSize = value;
            }
        }
        [Category("ncView")]
        public bool HideTools
        {
            get { return ViewOpts.HideTools; }
            set { ViewOpts.HideTools = value; }
        }
        /// <summary>
        /// Backed by ViewOpts.HideRef, so the compass and that option are the same setting.
        /// </summary>
        [Category("ncView")]
        public bool HideCompass
        {
            get { return ViewOpts.HideRef; }
            set { ViewOpts.HideRef = value; }
        }
        [Category("ncView")]
        public bool HideAxis
        {
            get { return ViewOpts.HideAxis; }
            set { ViewOpts.HideAxis = value; }
        }
        [Category("ncView")]
        public bool HideRapids
        {
            get { return ViewOpts.HideRapids; }
            set { ViewOpts.HideRapids = value; }
        }
        [Category("ncView")]
        public bool HideKin
        {
            get { return ViewOpts.HideKin; }
            set { ViewOpts.HideKin = value; }
        }
        [Category("ncView")]
        public bool HideParts
        {
            get { return ViewOpts.HideParts; }
            set { ViewOpts.HideParts = value; }
        }
        [Category("ncView")]
        public bool HideStock
        {
            get { return ViewOpts.HideStock; }
            set { ViewOpts.HideStock = value; }
        }
        /// <summary>
        /// Reads and writes the default camera direction by integer cast between CamView and
        /// ncViewOptions.CameraView.
        /// </summary>
        [Category("ncView")]
        public CamView CameraView
        {
            get { return (CamView)ViewOpts.DefaultView; }
            set { ViewOpts.DefaultView = (ncViewOptions.CameraView)value; }
        }
        [Category("ncView")]
        public CamRoll CameraRoll
        {
            get { return (CamRoll)ViewOpts.DefaultRoll; }
            set { ViewOpts.DefaultRoll = (ncViewOptions.CameraRoll)value; }
        }
        /// <summary>
        /// Stored in WizardParams, so it only takes effect when the machine is rebuilt from the
        /// wizard in Start or UpdateMachine.
        /// </summary>
        [Category("ncView")]
        public IsoType InputType
        {
            get { return (IsoType)WizardParams.IsoType; }
            set { WizardParams.IsoType = (ncMachine.WizardIsoType)value; }
        }
        [Category("ncView")]
        public MachineType MachType
        {
            get { return (MachineType)WizardParams.MachType; }
            // Stored in WizardParams, so changing it has no effect on an existing machine until
            // UpdateMachine rebuilds it without a custom machine file.
            set { WizardParams.MachType = (ncMachine.WizardMachType)value; }
        }
        [Category("ncView")]
        public ArcDefinition ArcDef
        {
            get { return (ArcDefinition)WizardParams.ArcDef; }
            set { WizardParams.ArcDef = (ncMachine.WizzardArcDef)value; }
        }
        [Category("ncView")]
        public bool InvertedRot1
        {
            get { return WizardParams.InvRot1; }
            set { WizardParams.InvRot1 = value; }
        }
        [Category("ncView")]
        public bool InvertedRot2
        {
            get { return WizardParams.InvRot2; }
            set { WizardParams.InvRot2 = value; }
        }
        /// <summary>
        /// Read on each mouse event by the handlers in IniCtrl to decide which button selects, pans
        /// and rotates.
        /// </summary>
        [Category("ncView")]
        public MouseInputs selPanRot { get; set; }
        /// <summary>
        /// When true, the wheel delta is negated before it reaches the renderer, which reverses the
        /// zoom direction.
        /// </summary>
        [Category("ncView")]
        public bool InvertedWheel { get; set; }
        [Category("ncView")]
        public Color BackGroundColorBot
        {
            // Also read by OnPaint to draw the placeholder gradient and choose its text color.
            get { return ViewOpts.BackGroundColorBot; }
            set { ViewOpts.BackGroundColorBot = value; }
        }
        [Category("ncView")]
        public Color BackGroundColorTop
        {
            get { return ViewOpts.BackGroundColorTop; }
            set { ViewOpts.BackGroundColorTop = value; }
        }
        [Category("ncView")]
        public Color RapidColor
        {
            get { return ViewOpts.RapidColor; }
            set { ViewOpts.RapidColor = value; }
        }
        [Category("ncView")]
        public Color SelectionColor
        {
            get { return ViewOpts.SelColor; }
            set { ViewOpts.SelColor = value; }
        }
        [Category("ncView")]
        public Color StockColor
        {
            get { return ViewOpts.StockColor; }
            set { ViewOpts.StockColor = value; }
        }
        [Category("ncView")]
        public Color PartColor
        {
            get { return ViewOpts.PartColor; }
            set { ViewOpts.PartColor = value; }
        }
        [Category("ncView")]
        public Color XAxisColor
        {
            get { return ViewOpts.XAxisColor; }
            set { ViewOpts.XAxisColor = value; }
        }
        [Category("ncView")]
        public Color YAxisColor
        {
            get { return ViewOpts.YAxisColor; }
            set { ViewOpts.YAxisColor = value; }
        }
        [Category("ncView")]
        public Color ZAxisColor
        {
            get { return ViewOpts.ZAxisColor; }
            set { ViewOpts.ZAxisColor = value; }
        }
        /// <summary>
        /// The ten feed colors live in the shared ViewOpts; they reach the renderer when UpdateView
        /// passes the options on.
        /// </summary>
        [Category("ncView")]
        public Color FeedColor0
        {
            get { return ViewOpts.FeedColor0; }
            set { ViewOpts.FeedColor0 = value; }
        }
        [Category("ncView")]
        public Color FeedColor1
        {
            get { return ViewOpts.FeedColor1; }
            set { ViewOpts.FeedColor1 = value; }
        }
        [Category("ncView")]
        public Color FeedColor2
        {
            get { return ViewOpts.FeedColor2; }
            set { ViewOpts.FeedColor2 = value; }
        }
        [Category("ncView")]
        public Color FeedColor3
        {
            get { return ViewOpts.FeedColor3; }
            set { ViewOpts.FeedColor3 = value; }
        }
        [Category("ncView")]
        public Color FeedColor4
        {
            get { return ViewOpts.FeedColor4; }
            set { ViewOpts.FeedColor4 = value; }
        }
        [Category("ncView")]
        public Color FeedColor5
        {
            get { return ViewOpts.FeedColor5; }
            set { ViewOpts.FeedColor5 = value; }
        }
        [Category("ncView")]
        public Color FeedColor6
        {
            get { return ViewOpts.FeedColor6; }
            set { ViewOpts.FeedColor6 = value; }
        }
        [Category("ncView")]
        public Color FeedColor7
        {
            get { return ViewOpts.FeedColor7; }
            set { ViewOpts.FeedColor7 = value; }
        }
        [Category("ncView")]
        public Color FeedColor8
        {
            get { return ViewOpts.FeedColor8; }
            set { ViewOpts.FeedColor8 = value; }
        }
        [Category("ncView")]
        public Color FeedColor9
        {
            get { return ViewOpts.FeedColor9; }
            set { ViewOpts.FeedColor9 = value; }
        }

        [Browsable(false)]
        public string[] ReMap
        {
            // Passed to the machine wizard through WizardParams; it only affects a machine built
            // after it is set.
            get { return WizardParams.ReMap; }
            set { WizardParams.ReMap = value; }
        }
        [Browsable(false)]
        public double MaterialDepth { get; set; }
        [Browsable(false)]
        public double Zoffset { get; set; }
        [Browsable(false)]
        public string CustomMachineFile { get; set; }
        [Browsable(false)]
        public string CustomToolDbFile { get; set; }
        [Browsable(false)]
        public bool IncludeKinSample
        {
            get { return WizardParams.IncludeKinSample; }
            set { WizardParams.IncludeKinSample = value; }
        }
        [Browsable(false)]
        public bool PreciseMouseSelection = false;
        /// <summary>
        /// Drag anchor in control pixels, recorded on MouseDown and passed by reference to the
        /// renderer's pan and rotate calls together with the offset from it.
        /// </summary>
        private int DownMouseX = 0;
        private int DownMouseY = 0;
        /// <summary>
        /// Compared on MouseUp to tell a click (under 500 ms) from a drag.
        /// </summary>
        private DateTime DownMouseTime;
        /// <summary>
        /// Runs once before the first instance is created, so the shared options exist even while
        /// designer properties are being set before Start.
        /// </summary>
        static ncView()
        {
            ViewOpts = new BeldeNia.View.ncViewOptions();
            ViewOpts.BufferCheck = true;
        }

        /// <summary>
        /// Position shown for the tool; CurrentA stores the first rotary axis in X and the second
        /// in Y, with Z unused. Stepping, simulation and SetPosition rewrite these, and GetValue
        /// reports them.
        /// </summary>
        BeldeNia.ncCoord CurrentP = new BeldeNia.ncCoord();
        BeldeNia.ncCoord CurrentA = new BeldeNia.ncCoord();

        /// <summary>
        /// Builds the whole viewer in a fixed order: renderer, then tool list, machine and job,
        /// then the GL control. The job handlers are attached before the first Process call so that
        /// processing can feed the renderer.
        /// </summary>
        public void Start(string key = "")
        {
            // Removes any GL control from an earlier Start, so calling Start again replaces the
            // viewer rather than stacking controls.
            Controls.Clear();
            View = new BeldeNia.View.ncView(ViewOpts, key);
            View.IniGraphicContext(this.Handle);
            ToolDb = new List<ncTool>();
            // Always builds the machine from WizardParams; CustomMachineFile and CustomToolDbFile
            // are not read here, so callers use UpdateMachine or UpdateToolDB afterwards to apply
            // them.
            Mach = new ncMachine(WizardParams);
            Mach.Definition.ReferenceShift.XYZ.Z = Zoffset;
            Mach.Definition.DepthCut = MaterialDepth;
            Job = new BeldeNia.ncJob();
            // Whether processing finishes or is killed, the same reload runs: refresh the job's
            // tool list from ToolDb and reload the job into the renderer with the current
            // kinematics.
            Job.ProcessKilled += (s, ea) =>
            {
                Job.UpdateToolList(ToolDb);
                View.LoadJobAsync(Job, Mach.Kin);
            };
            Job.EndProcessing += (s, ea) =>
            {
                Job.UpdateToolList(ToolDb);
                View.LoadJobAsync(Job, Mach.Kin);
            };

            // Processes the freshly created job synchronously before the GL control exists; the
            // renderer only receives it later, in the GL control's Load handler.
            Job.Process(Mach, true);
            Job.UpdateToolList(ToolDb);
            Ctrl = new OpenTK.GLControl();
            Ctrl.Dock = DockStyle.Fill;
            // Events are wired before the control is added, so the Load handler is already
            // attached when the control is first shown.
            IniCtrl();
            Controls.Add(Ctrl);
        }

        /// <summary>
        /// Clears the renderer, hands it the current shared options, then reprocesses the job so
        /// the reload handlers redraw it with those options.
        /// </summary>
        public void UpdateView()
        {
            if (View == null) return;
            View.Clear();
            View.UpdateViewOpts(ViewOpts);
            Job.ProcessAsync(Mach, true);
        }

        /// <summary>
        /// Replaces the machine from CustomMachineFile when that file exists, or rebuilds it from
        /// WizardParams otherwise, then reloads the kinematics into the renderer and reprocesses
        /// the job against the new machine.
        /// </summary>
        public void UpdateMachine()
        {
            if (View == null) return;
            if (File.Exists(CustomMachineFile))
            {
                try
                {
                    XmlSerializer SerializerObj = new XmlSerializer(typeof(BeldeNia.ncMachine));
                    StreamReader SR = null;
                    // For a .dll, the assembly is loaded and its type CustomMachine.Main is
                    // created and asked, through a parameterless GetReader method, for a
                    // StreamReader holding the machine XML; if that type is missing the reader
                    // stays null, deserialization fails and the catch below resets to defaults.
                    if (Path.GetExtension(CustomMachineFile) == ".dll")
                    {
                        var DLL = System.Reflection.Assembly.LoadFrom(CustomMachineFile);
                        Type type = DLL.GetType("CustomMachine.Main");
                        if (type != null)
                        {
                            System.Reflection.MethodInfo method = type.GetMethod("GetReader");
                            var inst = Activator.CreateInstance(type);
                            SR = (StreamReader)method.Invoke(inst, null);
                        }
                    }
                    else
                    {
                        SR = new StreamReader(CustomMachineFile);
                    }
                    Mach = (ncMachine)SerializerObj.Deserialize(SR);
                    SR.Close();

                    // STL paths from the machine file may be relative; when a path does not exist
                    // as given, it is retried against the machine file's folder, so "head.stl"
                    // next to "dir/mach.xml" becomes "dir/head.stl". Paths that exist in neither
                    // place are left unchanged.
                    foreach (BeldeNia.ncKinElement kElem in Mach.Kin.Elements)
                    {
                        if (File.Exists(kElem.Part.StlFileName)) continue;
                        string StlFileName = Path.Combine(Path.GetDirectoryName(CustomMachineFile), kElem.Part.StlFileName);
                        if (File.Exists(StlFileName))
                        {
                            kElem.Part.StlFileName = StlFileName;
                        }
                    }
                    // Tool and holder STL paths get the same fallback, also resolved against the
                    // machine file's folder rather than the tool database's.
                    foreach (ncTool tool in ToolDb)
                    {
                        if (tool.Type == ncTool.ToolType.STL)
                        {
                            if (!File.Exists(tool.StlFileName))
                            {
                                string StlFileName = Path.Combine(Path.GetDirectoryName(CustomMachineFile), tool.StlFileName);
                                if (File.Exists(StlFileName))
                                {
                                    tool.StlFileName = StlFileName;
                                }
                            }
                        }
                        if (tool.Holder != null)
                        {
                            if (tool.Holder.Type == ncHolder.HolderType.STL)
                            {
                                if (!File.Exists(tool.Holder.StlFileName))
                                {
                                    string StlFileName = Path.Combine(Path.GetDirectoryName(CustomMachineFile), tool.Holder.StlFileName);
                                    if (File.Exists(StlFileName))
                                    {
                                        tool.Holder.StlFileName = StlFileName;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure while loading the custom machine falls back to a machine built
                    // from fresh default wizard parameters, not from this control's WizardParams,
                    // and also empties the tool list.
                    Mach = new ncMachine(new ncMachine.WizardParams());
                    ToolDb = new List<ncTool>();
                }
            }
            else
            {
                // With no machine file, the machine is rebuilt from the current wizard settings
                // and the Z offset and material depth are applied again.
                Mach = new ncMachine(WizardParams);
                Mach.Definition.ReferenceShift.XYZ.Z = Zoffset;
                Mach.Definition.DepthCut = MaterialDepth;
            }
            View.LoadKin(Mach.Kin);
            Job.ProcessAsync(Mach, true);
        }

        /// <summary>
        /// Reloads ToolDb from CustomToolDbFile and, once Start has run, pushes it into the job and
        /// reloads the job into the renderer so tool geometry and compensation update.
        /// </summary>
        public void UpdateToolDB()
        {
            // Only an empty string counts as no file here; a null path goes to the else branch
            // instead.
            if (CustomToolDbFile == "")
            {
                ToolDb = new List<ncTool>();
            }
            else
            {
                // A missing file empties the list, and the read in the try below then fails and is
                // swallowed, so the list stays empty; if an existing file fails to parse, ToolDb
                // keeps whatever list it held before.
                if (!File.Exists(CustomToolDbFile))
                {
                    ToolDb = new List<ncTool>();
                }
                try
                {
                    XmlSerializer SerializerObj = new XmlSerializer(typeof(List<ncTool>));
                    StreamReader SR = new StreamReader(CustomToolDbFile);
                    ToolDb = (List<ncTool>)SerializerObj.Deserialize(SR);
                    SR.Close();
                }
                catch { }
            }
            // The list is stored even before Start, but Start later replaces it with an empty one.
            if (View == null) return;
            Job.UpdateToolList(ToolDb);
            View.LoadJobAsync(Job, Mach.Kin);
        }

        /// <summary>
        /// Returns one color per lexer entry of the current machine, in entry order; before Start
        /// the list is empty.
        /// </summary>
        public List<Color> GetStylesColor()
        {
            if (View == null) return new List<Color>();
            return Mach.Lexer.LexerEntries.Select(item => item.Color).ToList();
        }

        /// <summary>
        /// Lexer colors whose brightness is within 0.5 of the background's are shifted by 76 per
        /// channel, darker on a light background and lighter on a dark one, clamped to 0 to 255.
        /// For example, on white (brightness 1.0) the entry color (200, 200, 200), brightness about
        /// 0.78, has contrast 0.22, so it becomes (124, 124, 124).
        /// </summary>
        public List<Color> GetStylesColor(Color backgroundColor)
        {
            if (View == null) return new List<Color>();

            // Obtenir les couleurs des entrées du lexer
            var entryColors = Mach.Lexer.LexerEntries.Select(item => item.Color).ToList();

            // Modifier les couleurs pour garantir un bon contraste avec le fond
            List<Color> adjustedColors = new List<Color>();
            foreach (Color color in entryColors)
            {
                float contrast = Math.Abs(backgroundColor.GetBrightness() - color.GetBrightness());
                if (contrast < 0.5f) // Contraste faible, ajuster la couleur pour plus de visibilité
                {
                    float brightnessFactor = backgroundColor.GetBrightness() > 0.5f ? -0.3f : 0.3f;
                    // (int)(255 * -0.3) truncates -76.5 to -76, so the shift is 76 per channel in
                    // either direction; alpha is dropped, because FromArgb with three arguments
                    // gives an opaque color.
                    int newR = Math.Max(0, Math.Min(255, color.R + (int)(255 * brightnessFactor)));
                    int newG = Math.Max(0, Math.Min(255, color.G + (int)(255 * brightnessFactor)));
                    int newB = Math.Max(0, Math.Min(255, color.B + (int)(255 * brightnessFactor)));
                    adjustedColors.Add(Color.FromArgb(newR, newG, newB));
                }
                else
                {
                    adjustedColors.Add(color);
                }
            }

            return adjustedColors;
        }

        /// <summary>
        /// Delegates styling of one line to the machine's lexer; before Start it returns an empty 0
        /// by 0 table.
        /// </summary>
        public int[,] GetLineStyleTable(string line)
        {
            if (View == null) return new int[0, 0];
            return Mach.Lexer.GetLineStyleTable(line);
        }

        /// <summary>Liste des appels d'outils</summary> 
        public List<int> GetToolCalls()
        {
            List<int> Calls = new List<int>();
            foreach (ncTool tool in Job.ToolList)
            {
                Calls.Add(tool.Nb);
            }
            return Calls;
        }

        public string GetFileName()
        {
            return Job.FileName;
        }
        public string GetFileContent()
        {
            return Job.Text;
        }

        /// <summary>
        /// Keys for GetValue; the boxed type returned depends on the key, so callers must unbox the
        /// matching type (int, double or list).
        /// </summary>
        public enum ValueType
        {
            TYPE,
            MODE,
            TOOL_NUMBER,
            TARGET_X,
            TARGET_Y,
            TARGET_Z,
            TARGET_ROT1,
            TARGET_ROT2,
            ORIGIN_X,
            ORIGIN_Y,
            ORIGIN_Z,
            ORIGIN_ROT1,
            ORIGIN_ROT2,
            CURRENT_X,
            CURRENT_Y,
            CURRENT_Z,
            CURRENT_ROT1,
            CURRENT_ROT2,
            ARC_CENTER_X,
            ARC_CENTER_Y,
            ARC_CENTER_Z,
            ARC_RADIUS,
            LENGTH,
            FEED_RATE,
            SPINDLE_SPEED,
            PROGRESS_TIME,
            PROGRESS,
            VARIABLE_NAMES,
            VARIABLE_VALUES
        }
        /// <summary>
        /// With no valid selection, move-specific keys return neutral values (-1 for the integer
        /// keys, 0.0 for the numeric ones, empty lists for variables), while the CURRENT_* keys
        /// still report the last displayed position. For example, after StopSimulation, CURRENT_X
        /// returns the home X.
        /// </summary>
        public object GetValue(ValueType type)
        {
            if ((CurrentId < 0) || (CurrentId >= Job.MoveList.Count))
            {
                switch (type)
                {
                    case ValueType.TYPE:
                    case ValueType.MODE:
                    case ValueType.TOOL_NUMBER:
                        return -1;
                    case ValueType.CURRENT_X:
                        return CurrentP.X;
                    case ValueType.CURRENT_Y:
                        return CurrentP.Y;
                    case ValueType.CURRENT_Z:
                        return CurrentP.Z;
                    case ValueType.CURRENT_ROT1:
                        return CurrentA.X;
                    case ValueType.CURRENT_ROT2:
                        return CurrentA.Y;
                    case ValueType.TARGET_X:
                    case ValueType.TARGET_Y:
                    case ValueType.TARGET_Z:
                    case ValueType.TARGET_ROT1:
                    case ValueType.TARGET_ROT2:
                    case ValueType.ORIGIN_X:
                    case ValueType.ORIGIN_Y:
                    case ValueType.ORIGIN_Z:
                    case ValueType.ORIGIN_ROT1:
                    case ValueType.ORIGIN_ROT2:
                    case ValueType.ARC_CENTER_X:
                    case ValueType.ARC_CENTER_Y:
                    case ValueType.ARC_CENTER_Z:
                    case ValueType.ARC_RADIUS:
                    case ValueType.LENGTH:
                    case ValueType.FEED_RATE:
                    case ValueType.SPINDLE_SPEED:
                    case ValueType.PROGRESS_TIME:
                    case ValueType.PROGRESS:
                        return 0.0;
                    case ValueType.VARIABLE_NAMES:
                        return new List<string>();
                    case ValueType.VARIABLE_VALUES:
                        return new List<object>();
                }
            }
            switch (type)
            {
                case ValueType.TYPE:
                    // The reported type is the MoveType integer value minus one.
                    return (int)Job.MoveList[CurrentId].Type - 1;
                case ValueType.MODE:
                    return (int)Job.MoveList[CurrentId].Mode;
                case ValueType.TOOL_NUMBER:
                    return Job.MoveList[CurrentId].ToolNb;
                case ValueType.TARGET_X:
                    return Job.MoveList[CurrentId].P.X;
                case ValueType.TARGET_Y:
                    return Job.MoveList[CurrentId].P.Y;
                case ValueType.TARGET_Z:
                    return Job.MoveList[CurrentId].P.Z;
                case ValueType.TARGET_ROT1:
                    return Job.MoveList[CurrentId].A.X;
                case ValueType.TARGET_ROT2:
                    return Job.MoveList[CurrentId].A.Y;
                case ValueType.ORIGIN_X:
                    return Job.MoveList[CurrentId].P0.X;
                case ValueType.ORIGIN_Y:
                    return Job.MoveList[CurrentId].P0.Y;
                case ValueType.ORIGIN_Z:
                    return Job.MoveList[CurrentId].P0.Z;
                case ValueType.ORIGIN_ROT1:
                    return Job.MoveList[CurrentId].A0.X;
                case ValueType.ORIGIN_ROT2:
                    return Job.MoveList[CurrentId].A0.Y;
                case ValueType.CURRENT_X:
                    return CurrentP.X;
                case ValueType.CURRENT_Y:
                    return CurrentP.Y;
                case ValueType.CURRENT_Z:
                    return CurrentP.Z;
                case ValueType.CURRENT_ROT1:
                    return CurrentA.X;
                case ValueType.CURRENT_ROT2:
                    return CurrentA.Y;
                case ValueType.ARC_CENTER_X:
                    return Job.MoveList[CurrentId].C.X;
                case ValueType.ARC_CENTER_Y:
                    return Job.MoveList[CurrentId].C.Y;
                case ValueType.ARC_CENTER_Z:
                    return Job.MoveList[CurrentId].C.Z;
                case ValueType.ARC_RADIUS:
                    return Job.MoveList[CurrentId].R;
                case ValueType.LENGTH:
                    return Job.MoveList[CurrentId].Length;
                case ValueType.FEED_RATE:
                    return Job.MoveList[CurrentId].F;
                case ValueType.SPINDLE_SPEED:
                    return Job.MoveList[CurrentId].S;
                case ValueType.PROGRESS:
                    return Job.MoveList[CurrentId].Progress;
                case ValueType.PROGRESS_TIME:
                    return Job.MoveList[CurrentId].ProgressTime;
                case ValueType.VARIABLE_NAMES:
                    // Variables are sorted by leading letters, then by the number after them, so
                    // names "X10", "X2" and "A1" come out as A1, X2, X10; names and values use the
                    // same ordering, so index i in one list matches index i in the other.
                    return Job.MoveList[CurrentId].Vars
                                                  .OrderBy(obj => GetLetters(obj.Name))
                                                  .ThenBy(obj => GetNumber(obj.Name))
                                                  .Select(obj => obj.Name).ToList();
                case ValueType.VARIABLE_VALUES:
                    return Job.MoveList[CurrentId].Vars
                                                  .OrderBy(obj => GetLetters(obj.Name))
                                                  .ThenBy(obj => GetNumber(obj.Name))
                                                  .Select(obj => obj.Value).ToList();
            }
            // Only reached for an integer that is not a defined ValueType, since every defined key
            // returns in a case above.
            return null;
        }
        /// <summary>
        /// Keeps only the leading run of letters; "X12" gives "X", and a name starting with a
        /// symbol or a digit gives an empty string.
        /// </summary>
        internal static string GetLetters(string name) =>
                    new string(name.TakeWhile(char.IsLetter).ToArray()); // fonction pour récupérer les lettres au début

        /// <summary>
        /// Parses everything after the leading letters; "X12" gives 12, while "X" or "V1a" (where
        /// "1a" does not parse) give 0.
        /// </summary>
        internal static int GetNumber(string name)
        {
            // Récupère la partie numérique à la fin
            string numberPart = new string(name.SkipWhile(char.IsLetter).ToArray());
            if (int.TryParse(numberPart, out int number))
                return number;

            return 0; // Si pas de numéro, on met 0 pour que ces éléments soient en premier
        }
        /// <summary>
        /// retourne le numero de ligne de la première valeur trouvée au bout egal ou inférieure a tol
        /// retourne -1 si inconu
        /// </summary>
        public int GetLinefromPosition(double x, double y, double z, double tol = 0.0001)
        {
            ncMove res = ncFcts.GetMoveFromPos(Job.MoveList, Mach.Kin, tol, new BeldeNia.ncCoord(x, y, z), null);
            if (res != null)
            {
                return res.Line;
            }
            return -1;
        }
        /// <summary>
        /// Same lookup as above, also matching the two rotary values, packed as (rot1, rot2, 0).
        /// </summary>
        public int GetLinefromPosition(double x, double y, double z, double rot1, double rot2, double tol = 0.0001)
        {
            ncMove res = ncFcts.GetMoveFromPos(Job.MoveList, Mach.Kin, tol, new BeldeNia.ncCoord(x, y, z), new BeldeNia.ncCoord(rot1, rot2, 0));
            if (res != null)
            {
                return res.Line;
            }
            return -1;
        }

        /// <summary>
        /// position affichée dans le viewer
        /// </summary>
        public void SetPosition(double x, double y, double z, int toolNb = -1, int line = -1)
        {
            BeldeNia.ncMove move = new BeldeNia.ncMove(Mach.Definition);
            move.ToolNb = toolNb;
            // When the tool number is found in ToolDb, its height compensation plus any holder
            // compensation becomes the Z of KinCompensation; a tool of 50 with a holder of 20
            // gives 70. An unknown tool number leaves the compensation as the move constructor set
            // it.
            if (toolNb >= 0)
            {
                BeldeNia.ncTool tool = ToolDb.Find((ncTool t) => t.Nb == toolNb);
                if (tool != null)
                {
                    move.KinCompensation = new BeldeNia.ncCoord(0, 0, tool.HeightComp);
                    if (tool.Holder != null)
                    {
                        move.KinCompensation.Z += tool.Holder.HeightComp;
                    }
                }
            }
            // Copies the MoveGuid of the first job move on that source line; Find stops at the
            // first match even if the line produced several moves.
            if (line >= 0)
            {
                ncMove m = Job.MoveList.Find(xx => xx.Line == line);
                if (m != null)
                {
                    move.MoveGuid = m.MoveGuid;
                }
            }
            CurrentP = new BeldeNia.ncCoord(x, y, z);
            CurrentA = new BeldeNia.ncCoord(0, 0, 0);

            // Progress 0 is passed with the synthetic move; SelectionChanged is not raised here.
            View.SelectMove(move, CurrentP, CurrentA, 0, Mach.Kin, false);
        }

        /// <summary>
        /// position affichée dans le viewer
        /// </summary>
        public void SetPosition(double x, double y, double z, double rot1, double rot2, int toolNb = -1, int line = -1)
        {
            BeldeNia.ncMove move = new BeldeNia.ncMove(Mach.Definition);
            move.ToolNb = toolNb;
            if (toolNb >= 0)
            {
                BeldeNia.ncTool tool = ToolDb.Find(t => t.Nb == toolNb);
                if (tool != null)
                {
                    move.KinCompensation = new BeldeNia.ncCoord(0, 0, tool.HeightComp);
                    if (tool.Holder != null)
                    {
                        move.KinCompensation.Z += tool.Holder.HeightComp;
                    }
                }
            }
            if (line >= 0)
            {
                BeldeNia.ncMove m = Job.MoveList.Find(xx => xx.Line == line);
                if (m != null)
                {
                    move.MoveGuid = m.MoveGuid;
                }
            }
            CurrentP = new BeldeNia.ncCoord(x, y, z);
            CurrentA = new BeldeNia.ncCoord(rot1, rot2, 0);

            View.SelectMove(move, CurrentP, CurrentA, 0, Mach.Kin, false);
        }

        /// <summary>
        /// The first call starts simulation at speedFactor; each further call while running doubles
        /// the speed (1, 2, 4, ...) and ignores the argument. It is ignored in INPUT mode and
        /// before Start.
        /// </summary>
        public void PlaySimulation(double speedFactor = 1)
        {
            if (View == null) return;
            if (State == ViewState.INPUT) return;
            else if (State == ViewState.SIMULATION)
            {
                SimulationSpeed *= 2;
                return;
            }
            SimulationSpeed = speedFactor;
            State = ViewState.SIMULATION;
        }

        /// <summary>
        /// Leaves simulation and redraws the selected move at its current progress, so the tool
        /// stays where the simulation stopped; with no valid selection only the state changes.
        /// </summary>
        public void PauseSimulation()
        {
            if (View == null) return;
            if (State == ViewState.INPUT) return;
            State = ViewState.EDIT;
            if ((View.SelId >= 0) && (View.SelId < Job.MoveList.Count()))
            {
                double pos = View.SelPos;
                CurrentP = new BeldeNia.ncCoord();
                CurrentA = new BeldeNia.ncCoord();
                // GetPosFromProgress takes the progress by reference, and the value it returns is
                // the one passed on to SelectMove.
                ncFcts.GetPosFromProgress(Job.MoveList[View.SelId], ref pos, ref CurrentP, ref CurrentA);
                View.SelectMove(Job.MoveList[View.SelId], CurrentP, CurrentA, pos, Mach.Kin, true);
            }
        }
        /// <summary>
        /// Ends simulation, puts the tool back at the machine home position with an empty move at
        /// progress 1, and raises SelectionChanged with (-1, -1).
        /// </summary>
        public void StopSimulation()
        {
            if (View == null) return;
            if (State == ViewState.INPUT) return;
            State = ViewState.EDIT;
            CurrentP = Mach.Definition.HomePosXYZ.Clone();
            CurrentA = Mach.Definition.HomePosABC.Clone();
            View.SelectMove(new BeldeNia.ncMove(Mach.Definition), CurrentP, CurrentA, 1, Mach.Kin, false);
            OnSelectionChanged(new SelectionChangedEventArgs(-1, -1));
        }
        /// <summary>
        /// Sets EDIT first, because GotoId refuses to move during simulation; from no selection
        /// (-1) it asks for id -2, which GotoId ignores.
        /// </summary>
        public void Previous()
        {
            if (View == null) return;
            if (State == ViewState.INPUT) return;
            State = ViewState.EDIT;
            GotoId(CurrentId - 1);
        }

        /// <summary>
        /// From no selection (-1) this goes to id 0, the first move; past the last move GotoId
        /// ignores the request.
        /// </summary>
        public void Next()
        {
            if (View == null) return;
            if (State == ViewState.INPUT) return;
            State = ViewState.EDIT;
            GotoId(CurrentId + 1);
        }

        /// <summary>Measure tool</summary>
        public void StartMeasure()
        {
            if (View == null) return;
            if (State == ViewState.INPUT) return;
            State = ViewState.EDIT;
            View.StartMeasure();
        }

        /// <summary>
        /// Raised from the renderer's EndLoading handler when not in INPUT mode, after the
        /// selection has been reset to home.
        /// </summary>
        public event EventHandler FileLoaded;
        /// <summary>
        /// Stops any simulation, clears the renderer, reloads the kinematics and processes the text
        /// asynchronously; the event chain set up in Start and IniCtrl then loads the moves into
        /// the renderer.
        /// </summary>
        public void LoadFile(string text)
        {
            if (View == null) return;
            if (State == ViewState.SIMULATION) StopSimulation();
            View.Clear();
            // The order matters: CRLF pairs collapse to LF first so they are not doubled, lone CRs
            // become LF, then every LF becomes CRLF. For example "a\rb\nc\r\n" becomes
            // "a\r\nb\r\nc\r\n".
            text = text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
            View.LoadKin(Mach.Kin);
            Job.Text = text;
            Job.ProcessAsync(Mach, true);
        }

        /// <summary>
        /// Loads only a window of the program: lines are kept, not removed, so line numbers in the
        /// processed moves still match the full text, and only the processing range is limited to
        /// startLine to endLine.
        /// </summary>
        public void LoadFile(string text, int startLine, int endLine)
        {
            if (View == null) return;
            if (State == ViewState.SIMULATION) StopSimulation();
            View.Clear();
            text = text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
            int safe = 100; //sécurité pour la gestion des M98/M99
            string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 0; i < lines.Count(); i++)
            {
                if (i < startLine - safe || i > endLine + safe) lines[i] = "";
            }
            View.LoadKin(Mach.Kin);
            Job.Text = String.Join("\r\n", lines);
            Job.ProcessAsync(Mach, true, startLine, endLine);
        }

        /// <summary>
        /// Skips parsing by installing a ready move list and processing it directly; the job text
        /// is emptied, so GetLines and GetFileContent have nothing to return afterwards.
        /// </summary>
        public void LoadMoves(List<ncMove> moves)
        {
            View.LoadKin(Mach.Kin);
            Job.Text = "";
            Job.MoveList = moves;
            Job.ProcessMoves(Mach, true);
        }

        /// <summary>
        /// Only switches the job to Killed while it is parsing or computing; in any other state the
        /// call does nothing.
        /// </summary>
        public void KillFileProcessing()
        {
            if ((Job.State == ncJob.LoadState.Parsing) || (Job.State == ncJob.LoadState.Computing))
            {
                Job.State = ncJob.LoadState.Killed;
            }
        }

        /// <summary>
        /// path relative to the WCF or absolute
        /// </summary>
        public void LoadPart(string STLpath = "", Color? color = null, bool add = false)
        {
            if (STLpath == "")
            {
                if (View == null) return;
                Job.PartList = new List<ncPart>();
            }
            else
            {
                if (!File.Exists(STLpath)) return;
                if (add)
                {
                    if (color != null) Job.PartList.Add(new ncPart(STLpath, (Color)color, ncPart.RenderStyle.SOLID));
                    else Job.PartList.Add(new ncPart(STLpath, ViewOpts.PartColor, ncPart.RenderStyle.SOLID));
                }
                else
                {
                    if (color != null) Job.PartList = new List<ncPart>() {
                                                            new ncPart(STLpath,(Color)color, ncPart.RenderStyle.SOLID)
                                                        };
                    else Job.PartList = new List<ncPart>() {
                                                            new ncPart(STLpath, ViewOpts.PartColor, ncPart.RenderStyle.SOLID)
                                                        };
                }
            }
            if (View == null) return;
            View.LoadParts(Job.PartList);
            View.Recenter();
        }

        /// <summary>
        /// Hands meshes straight to the renderer and empties Job.PartList, so after this call the
        /// job's part list no longer reflects what is shown.
        /// </summary>
        public void LoadPart(List<ncMesh> meshes)
        {
            Job.PartList.Clear();
            View.LoadParts(meshes);
            View.Recenter();
        }

        /// <summary>
        /// Empties both the job's part list and the renderer's parts, then recenters the camera on
        /// what remains.
        /// </summary>
        public void ClearParts()
        {
            Job.PartList.Clear();
            View.LoadParts(new List<ncPart>());
            View.Recenter();
        }

        /// <summary>
        /// Only a path to an existing file is stored and applied; otherwise CustomMachineFile keeps
        /// its previous value and nothing reloads.
        /// </summary>
        public void LoadMachine(string XMLpath = "")
        {
            if (File.Exists(XMLpath))
            {
                CustomMachineFile = XMLpath;
                UpdateMachine();
            }
        }

        /// <summary>
        /// Only a path to an existing file is stored and applied; otherwise the current tool list
        /// and path are kept.
        /// </summary>
        public void LoadToolDB(string XMLpath = "")
        {
            if (File.Exists(XMLpath))
            {
                CustomToolDbFile = XMLpath;
                UpdateToolDB();
            }
        }

        /// <summary>goto a line in shown in the strings</summary>
        public void GotoLine(int line)
        {
            if (View == null) return;
            if (State == ViewState.SIMULATION) return;
            if (State == ViewState.INPUT) return;
            int i = Job.MoveList.FindIndex(x => x.Line == line);
            if (i >= 0)
            {
                GotoId(i);
            }
        }

        /// <summary>goto a line in shown in the strings</summary>
        public void GotoId(int id)
        {
            if (View == null) return;
            if (State == ViewState.SIMULATION) return;
            if (State == ViewState.INPUT) return;
            if ((id >= 0) && (id < Job.MoveList.Count()) && (View.SelId != id))
            {
                CurrentP = new BeldeNia.ncCoord();
                CurrentA = new BeldeNia.ncCoord();
                double pos = 1;
                ncFcts.GetPosFromProgress(Job.MoveList[id], ref pos, ref CurrentP, ref CurrentA);
                View.SelectMove(Job.MoveList[id], CurrentP, CurrentA, pos, Mach.Kin, true);
                OnSelectionChanged(new SelectionChangedEventArgs(id, Job.MoveList[id].Line));
            }
        }

        /// <summary>
        /// Returns -1 for an id outside MoveList instead of throwing.
        /// </summary>
        public int GetLineFromId(int id)
        {
            if ((id >= 0) && (id < Job.MoveList.Count()))
            {
                return Job.MoveList[id].Line;
            }
            return -1;
        }

        /// <summary>
        /// One source line can produce several moves, so every matching index is returned in
        /// ascending order; the list is empty when none match.
        /// </summary>
        public List<int> GetIdsFromLines(int line)
        {
            List<int> ids = new List<int>();
            for (int i = 0; i < Job.MoveList.Count(); i++)
            {
                if (Job.MoveList[i].Line == line) ids.Add(i);
            }
            return ids;
        }

        /// <summary>
        /// Export to gcode file
        /// </summary>
        public string GetStringExportGCODE(bool segmentedArcs = false, bool segmentedRot = false)
        {
            if (View == null) return string.Empty;
            if (!Job.MoveList.Any()) return string.Empty;
            int ArcSectors = 0;
            if (segmentedArcs) ArcSectors = ViewOpts.ArcSectors;
            int RotationSectors = 0;
            if (segmentedRot) RotationSectors = ViewOpts.ArcSectors;
            List<ncMove> list = ncFcts.GetSegmentedMoveList(Job.MoveList, Mach.Kin, ArcSectors, RotationSectors);

            try
            {
                StringBuilder sb = new StringBuilder();
                int toolNb = -1;
                double lastSpindleSpeed = 0;
                double lastFeedRate = 0;
                foreach (ncMove move in list)
                {
                    // A tool change emits "T<n> M06" and resets the last spindle speed and feed,
                    // so both are written again for the new tool.
                    if (move.ToolNb != toolNb)
                    {
                        sb.Append("T" + move.ToolNb.ToString() + " M06\r\n");
                        toolNb = move.ToolNb;
                        lastSpindleSpeed = 0;
                        lastFeedRate = 0;
                    }
                    if (move.S != lastSpindleSpeed)
                    {
                        sb.Append("M03 S" + move.S.ToString("0", CultureInfo.InvariantCulture) + "\r\n");
                        lastSpindleSpeed = move.S;
                    }
                    string line = "";
                    // Only rapid, linear and the two circular types get a G word; any other move
                    // type is written with coordinates but no motion code.
                    if (move.Type == ncMove.MoveType.Rapid) line += "G00";
                    if (move.Type == ncMove.MoveType.Linear) line += "G01";
                    if (move.Type == ncMove.MoveType.CircularCW) line += "G02";
                    if (move.Type == ncMove.MoveType.CircularCCW) line += "G03";
                    line += " X" + move.P.X.ToString("0.###", CultureInfo.InvariantCulture);
                    line += " Y" + move.P.Y.ToString("0.###", CultureInfo.InvariantCulture);
                    line += " Z" + move.P.Z.ToString("0.###", CultureInfo.InvariantCulture);
                    if ((move.Type == ncMove.MoveType.CircularCW) || (move.Type == ncMove.MoveType.CircularCCW))
                    {
                        // Arc centers are written relative to the move's start point: a start at
                        // (10, 0, 0) with center (0, 0, 0) gives "I-10 J0 K0".
                        line += " I" + (move.C.X - move.P0.X).ToString("0.###", CultureInfo.InvariantCulture);
                        line += " J" + (move.C.Y - move.P0.Y).ToString("0.###", CultureInfo.InvariantCulture);
                        line += " K" + (move.C.Z - move.P0.Z).ToString("0.###", CultureInfo.InvariantCulture);
                    }
                    // For four-axis machines the axis letter comes from the first rotation vector:
                    // A, B or C is written when its X, Y or Z component equals 1 within 0.0001,
                    // with the stored radians converted to degrees, so 1.5708 becomes 90.
                    if ((Mach.Definition.Mode == ncMove.KinMode.FourAxisHead) || (Mach.Definition.Mode == ncMove.KinMode.FourAxisTable))
                    {
                        if (Math.Abs(Mach.Kin.Rot[0].X - 1) < 0.0001) line += " A" + (move.A.X * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                        if (Math.Abs(Mach.Kin.Rot[0].Y - 1) < 0.0001) line += " B" + (move.A.X * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                        if (Math.Abs(Mach.Kin.Rot[0].Z - 1) < 0.0001) line += " C" + (move.A.X * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                    }
                    // For five-axis and bevel machines, the first rotary value (A.X) goes with
                    // Rot[0] and the second (A.Y) with Rot[1]; A and B are written when the
                    // matching vector component is nonzero, C only when the Z component is 1.
                    if (((Mach.Definition.Mode == ncMove.KinMode.FiveAxisHeadHead) || (Mach.Definition.Mode == ncMove.KinMode.FiveAxisTableHead) || (Mach.Definition.Mode == ncMove.KinMode.FiveAxisTableTable)) || (Mach.Definition.Mode == ncMove.KinMode.Bevel))
                    {
                        if (Math.Abs(Mach.Kin.Rot[0].X) > 0.0001) line += " A" + (move.A.X * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                        if (Math.Abs(Mach.Kin.Rot[1].X) > 0.0001) line += " A" + (move.A.Y * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                        if (Math.Abs(Mach.Kin.Rot[0].Y) > 0.0001) line += " B" + (move.A.X * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                        if (Math.Abs(Mach.Kin.Rot[1].Y) > 0.0001) line += " B" + (move.A.Y * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                        if (Math.Abs(Mach.Kin.Rot[0].Z - 1) < 0.0001) line += " C" + (move.A.X * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                        if (Math.Abs(Mach.Kin.Rot[1].Z - 1) < 0.0001) line += " C" + (move.A.Y * 180 / Math.PI).ToString("0.###", CultureInfo.InvariantCulture);
                    }
                    // The feed is written only on non-rapid moves whose feed differs from the last
                    // one written, formatted with no decimals.
                    if ((move.F != lastFeedRate) && (move.Type != ncMove.MoveType.Rapid))
                    {
                        line += " F" + move.F.ToString("0");
                        lastFeedRate = move.F;
                    }
                    sb.Append(line + "\r\n");
                }
                return sb.ToString();
            }
            catch
            {
                return "ERROR GENERATING FILE";
            }
        }

        /// <summary>Export to XML (mc3 style) file</summary>
        public string GetStringExportXML(bool segmentedArcs = false, bool segmentedRot = false)
        {
            if (View == null) return string.Empty;
            if (!Job.MoveList.Any()) return string.Empty;

            int ArcSectors = 0;
            if (segmentedArcs) ArcSectors = ViewOpts.ArcSectors;
            int RotationSectors = 0;
            if (segmentedRot) RotationSectors = ViewOpts.ArcSectors;
            List<ncMove> list = ncFcts.GetSegmentedMoveList(Job.MoveList, Mach.Kin, ArcSectors, RotationSectors);

            try
            {
                using (StringWriter write = new StringWriter())
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;
                    settings.Indent = true;
                    settings.NewLineChars = "\n";
                    using (XmlWriter w = XmlWriter.Create(write, settings))
                    {
                        // la racine
                        w.WriteStartElement("ArrayOfMove");
                        foreach (ncMove move in list)
                        {
                            w.WriteStartElement("Move");

                            w.WriteElementString("Line", move.Line.ToString());
                            w.WriteElementString("Block", move.Block.ToString());
                            w.WriteElementString("ToolNumber", move.ToolNb.ToString());

                            w.WriteElementString("Type", move.Type.ToString());
                            w.WriteElementString("WorkPlane", move.WorkPlane.ToString());
                            w.WriteElementString("MaterialSide", move.MatSide.ToString());
                            w.WriteElementString("FeedRate", move.F.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("SpindleSpeed", move.S.ToString("0.######"));

                            w.WriteElementString("OriginX", move.P0.X.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("OriginY", move.P0.Y.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("OriginZ", move.P0.Z.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("OriginRot1", move.A0.X.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("OriginRot2", move.A0.Y.ToString("0.######", CultureInfo.InvariantCulture));

                            w.WriteElementString("TargetX", move.P.X.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("TargetY", move.P.Y.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("TargetZ", move.P.Z.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("TargetRot1", move.A.X.ToString("0.######", CultureInfo.InvariantCulture));
                            w.WriteElementString("TargetRot2", move.A.Y.ToString("0.######", CultureInfo.InvariantCulture));

                            w.WriteElementString("Length", move.Length.ToString("0.######", CultureInfo.InvariantCulture));
                            // Arc center and radius are written for the three circular types,
                            // including CircularAPT; every other move gets zeros so each Move
                            // element has the same children.
                            if ((move.Type == ncMove.MoveType.CircularCW) || (move.Type == ncMove.MoveType.CircularCCW) || (move.Type == ncMove.MoveType.CircularAPT))
                            {
                                w.WriteElementString("ArcCenterX", move.C.X.ToString("0.######", CultureInfo.InvariantCulture));
                                w.WriteElementString("ArcCenterY", move.C.Y.ToString("0.######", CultureInfo.InvariantCulture));
                                w.WriteElementString("ArcCenterZ", move.C.Z.ToString("0.######", CultureInfo.InvariantCulture));
                                w.WriteElementString("ArcRadius", move.R.ToString("0.######", CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                w.WriteElementString("ArcCenterX", "0");
                                w.WriteElementString("ArcCenterY", "0");
                                w.WriteElementString("ArcCenterZ", "0");
                                w.WriteElementString("ArcRadius", "0");
                            }
                            w.WriteEndElement();
                        }
                        w.WriteEndElement();
                    }
                    return write.ToString();
                }
            }
            catch
            {
                return "ERROR GENERATING FILE";
            }
        }

        /// <summary>Export to JSON file</summary>
        public string GetStringExportJSON(bool segmentedArcs = false, bool segmentedRot = false)
        {
            if (View == null) return string.Empty;
            if (!Job.MoveList.Any()) return string.Empty;

            int ArcSectors = 0;
            if (segmentedArcs) ArcSectors = ViewOpts.ArcSectors;
            int RotationSectors = 0;
            if (segmentedRot) RotationSectors = ViewOpts.ArcSectors;
            List<ncMove> list = ncFcts.GetSegmentedMoveList(Job.MoveList, Mach.Kin, ArcSectors, RotationSectors);

            try
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < list.Count(); i++)
                {
                    if (i == 0) sb.Append("[{\n");
                    else sb.Append("{\n");

                    sb.Append("\"Line\":" + list[i].Line.ToString() + ",\n");
                    sb.Append("\"Block\":" + list[i].Block.ToString() + ",\n");
                    sb.Append("\"ToolNumber\":" + list[i].ToolNb.ToString() + ",\n");

                    sb.Append("\"Type\":\"" + list[i].Type.ToString() + "\",\n");
                    sb.Append("\"WorkPlane\":\"" + list[i].WorkPlane.ToString() + "\",\n");
                    sb.Append("\"MaterialSide\":\"" + list[i].MatSide.ToString() + "\",\n");
                    sb.Append("\"FeedRate\":" + list[i].F.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"SpindleSpeed\":" + list[i].S.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");

                    sb.Append("\"OriginX\":" + list[i].P0.X.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"OriginY\":" + list[i].P0.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"OriginZ\":" + list[i].P0.Z.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"OriginRot1\":" + list[i].A0.X.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"OriginRot2\":" + list[i].A0.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");

                    sb.Append("\"TargetX\":" + list[i].P.X.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"TargetY\":" + list[i].P.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"TargetZ\":" + list[i].P.Z.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"TargetRot1\":" + list[i].A.X.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    sb.Append("\"TargetRot2\":" + list[i].A.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");

                    sb.Append("\"Length\":" + list[i].Length.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                    if ((list[i].Type == ncMove.MoveType.CircularCW) || (list[i].Type == ncMove.MoveType.CircularCCW) || (list[i].Type == ncMove.MoveType.CircularAPT))
                    {
                        sb.Append("\"ArcCenterX\":" + list[i].C.X.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                        sb.Append("\"ArcCenterY\":" + list[i].C.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                        sb.Append("\"ArcCenterZ\":" + list[i].C.Z.ToString("0.######", CultureInfo.InvariantCulture) + ",\n");
                        // ArcRadius is the last field of each object, so it is the only one
                        // written without a trailing comma.
                        sb.Append("\"ArcRadius\":" + list[i].R.ToString("0.######", CultureInfo.InvariantCulture) + "\n");
                    }
                    else
                    {
                        sb.Append("\"ArcCenterX\":0,\n");
                        sb.Append("\"ArcCenterY\":0,\n");
                        sb.Append("\"ArcCenterZ\":0,\n");
                        sb.Append("\"ArcRadius\":0\n");
                    }
                    if (i == list.Count() - 1) sb.Append("}]\n");
                    else sb.Append("},\n");
                }
                return sb.ToString();
            }
            catch
            {
                return "ERROR GENERATING FILE";
            }
        }

        /// <summary>Export to CSV file</summary>
        public string GetStringExportCSV(bool segmentedArcs = false, bool segmentedRot = false)
        {
            if (View == null) return string.Empty;
            if (!Job.MoveList.Any()) return string.Empty;

            int ArcSectors = 0;
            if (segmentedArcs) ArcSectors = ViewOpts.ArcSectors;
            int RotationSectors = 0;
            if (segmentedRot) RotationSectors = ViewOpts.ArcSectors;
            List<ncMove> list = ncFcts.GetSegmentedMoveList(Job.MoveList, Mach.Kin, ArcSectors, RotationSectors);

            try
            {
                StringBuilder sb = new StringBuilder();
                // titres
                sb.Append("Line,");
                sb.Append("Block,");
                sb.Append("ToolNumber,");

                sb.Append("Type,");
                sb.Append("WorkPlane,");
                sb.Append("MaterialSide,");
                sb.Append("FeedRate,");
                sb.Append("SpindleSpeed,");

                sb.Append("OriginX,");
                sb.Append("OriginY,");
                sb.Append("OriginZ,");
                sb.Append("OriginRot1,");
                sb.Append("OriginRot2,");

                sb.Append("TargetX,");
                sb.Append("TargetY,");
                sb.Append("TargetZ,");
                sb.Append("TargetRot1,");
                sb.Append("TargetRot2,");

                sb.Append("Length,");
                sb.Append("ArcCenterX,");
                sb.Append("ArcCenterY,");
                sb.Append("ArcCenterZ,");
                sb.Append("ArcRadius");

                // The header line ends with "\n", while each data row below ends with "\r\n".
                sb.Append("\n");
                foreach (ncMove move in list)
                {
                    sb.Append(move.Line.ToString() + ",");
                    sb.Append(move.Block.ToString() + ",");

                    sb.Append(move.ToolNb.ToString() + ",");
                    sb.Append(move.Type.ToString() + ",");
                    sb.Append(move.WorkPlane.ToString() + ",");
                    sb.Append(move.MatSide.ToString() + ",");
                    sb.Append(move.F.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.S.ToString("0.######", CultureInfo.InvariantCulture) + ",");

                    sb.Append(move.P0.X.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.P0.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.P0.Z.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.A0.X.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.A0.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",");

                    sb.Append(move.P.X.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.P.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.P.Z.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.A.X.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    sb.Append(move.A.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",");

                    sb.Append(move.Length.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                    if ((move.Type == ncMove.MoveType.CircularCW) || (move.Type == ncMove.MoveType.CircularCCW) || (move.Type == ncMove.MoveType.CircularAPT))
                    {
                        sb.Append(move.C.X.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                        sb.Append(move.C.Y.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                        sb.Append(move.C.Z.ToString("0.######", CultureInfo.InvariantCulture) + ",");
                        sb.Append(move.R.ToString("0.######", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        sb.Append("0,");
                        sb.Append("0,");
                        sb.Append("0,");
                        sb.Append("0");
                    }
                    sb.Append("\r\n");
                }
                return sb.ToString();
            }
            catch
            {
                return "ERROR GENERATING FILE";
            }
        }

        /// <summary>
        /// Serializes the current machine, including one loaded from a custom file, to the given
        /// path; any I/O or serialization error is swallowed with no report to the caller.
        /// </summary>
        public void ExportCurrentMachine(string xml)
        {
            try
            {
                StreamWriter SW = new StreamWriter(xml);
                XmlSerializer SerializerObj = new XmlSerializer(typeof(ncMachine));
                SerializerObj.Serialize(SW, Mach);
                SW.Close();
            }
            catch { }
        }

        public string[] GetLines(int id0, int id1)
        {
            List<string> lines = Job.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None).ToList();
            if (id0 < 0) id0 = 0;
            if (id1 >= lines.Count) id1 = lines.Count - 1;
            return lines.Skip(id0).Take((id1 - id0) + 1).ToArray();
        }

        /// <summary>
        /// retourne 0 si pas de probleme de licence
        /// retourne 1 si probleme de license
        /// retourne -1 si le contenu d'écran ne permet pas de tester
        /// </summary>
        public int CheckLicense()
        {
            // Takes a screenshot of the renderer and compares every pixel with the top-left one;
            // if all match, the result stays -1. Otherwise it checks the pixel at (1, Height-1)
            // and returns 1 when any channel falls outside its two accepted values, else 0.
            System.Drawing.Bitmap bm = this.View.ViewScreenshot();

            //background
            Color c = bm.GetPixel(0, 0);

            int res = -1;
            // The scan keeps running over the whole image after the first differing pixel; only
            // whether any pixel differed matters.
            for (int x = 0; x < bm.Width; x++)
            {
                for (int y = 0; y < bm.Height; y++)
                {
                    Color cpix = bm.GetPixel(x, y);
                    if (cpix != c)
                    {
                        res = 0;
                    }
                }
            }
            if (res == 0)
            {
                Color logo = bm.GetPixel(1, bm.Height - 1);
                if ((logo.R != 254 && logo.R != 255) || (logo.G != 127 && logo.G != 128) || (logo.B != 127 && logo.B != 128))
                {
                    res = 1;
                }
            }
            return res;
        }

        /// <summary>
        /// Wires the GL control and the renderer together: GL events forward size, paint and mouse
        /// input to the renderer, and renderer events drive selection, simulation, measuring and
        /// load completion.
        /// </summary>
        private void IniCtrl()
        {
            // Fires once the GL control is ready; the viewport is sized before the job is loaded
            // so the first draw has correct dimensions.
            Ctrl.Load += (s, ea) =>
            {
                View.ViewPortLoad(Ctrl.Width, Ctrl.Height);
                View.LoadJobAsync(Job, Mach.Kin);
            };
            Ctrl.Resize += (s, ea) =>
            {
                View.ViewChangeSize(Ctrl.Width, Ctrl.Height);
            };
            Ctrl.Paint += (s, ea) =>
            {
                // The renderer draws into the back buffer, and SwapBuffers then presents the
                // frame.
                View.ViewPortPaint();
                Ctrl.SwapBuffers();
            };
            Ctrl.MouseDown += (s, ea) =>
            {
                DownMouseX = ea.X;
                DownMouseY = ea.Y;
                DownMouseTime = DateTime.Now;
            };
            Ctrl.MouseUp += (s, ea) =>
            {
                // A release within 500 ms of the press counts as a click; only the button assigned
                // to selection by selPanRot then picks at the cursor, so longer presses act purely
                // as drags.
                TimeSpan ts = DateTime.Now - DownMouseTime;
                if (ts.TotalMilliseconds < 500)
                {
                    if ((ea.Button == MouseButtons.Left && (selPanRot == MouseInputs.LEFT_RIGHT_MID || selPanRot == MouseInputs.LEFT_MID_RIGHT)) ||
                        (ea.Button == MouseButtons.Middle && (selPanRot == MouseInputs.MID_LEFT_RIGHT || selPanRot == MouseInputs.MID_RIGHT_LEFT)) ||
                        (ea.Button == MouseButtons.Right && (selPanRot == MouseInputs.RIGHT_LEFT_MID || selPanRot == MouseInputs.RIGHT_MID_LEFT)) ||
                        (ea.Button == MouseButtons.Left && selPanRot == MouseInputs.TOUCH))
                    {
                        View.MouseSelect(ea.X, ea.Y, true);
                    }
                }
            };
            Ctrl.MouseWheel += (s, ea) =>
            {
                if (InvertedWheel) View.WheelZoom(ea.X, ea.Y, -ea.Delta);
                else View.WheelZoom(ea.X, ea.Y, ea.Delta);
            };
            Ctrl.MouseMove += (s, ea) =>
            {
                // Pan checks the middle entry of each selPanRot ordering, plus the left button in
                // TOUCH mode; rotate checks the last entry. Each call passes the offset from the
                // recorded anchor together with the anchor itself by reference.
                if ((ea.Button == MouseButtons.Left && (selPanRot == MouseInputs.MID_LEFT_RIGHT || selPanRot == MouseInputs.RIGHT_LEFT_MID)) ||
                    (ea.Button == MouseButtons.Middle && (selPanRot == MouseInputs.LEFT_MID_RIGHT || selPanRot == MouseInputs.RIGHT_MID_LEFT)) ||
                    (ea.Button == MouseButtons.Right && (selPanRot == MouseInputs.LEFT_RIGHT_MID || selPanRot == MouseInputs.MID_RIGHT_LEFT)) ||
                    (ea.Button == MouseButtons.Left) && (selPanRot == MouseInputs.TOUCH))
                {
                    View.MousePan(ref DownMouseX, ref DownMouseY, ea.X - DownMouseX, ea.Y - DownMouseY);
                }
                else if ((ea.Button == MouseButtons.Left && (selPanRot == MouseInputs.MID_RIGHT_LEFT || selPanRot == MouseInputs.RIGHT_MID_LEFT)) ||
                         (ea.Button == MouseButtons.Middle && (selPanRot == MouseInputs.LEFT_RIGHT_MID || selPanRot == MouseInputs.RIGHT_LEFT_MID)) ||
                         (ea.Button == MouseButtons.Right && (selPanRot == MouseInputs.MID_LEFT_RIGHT || selPanRot == MouseInputs.LEFT_MID_RIGHT)))
                {
                    View.MouseRotate(ref DownMouseX, ref DownMouseY, ea.X - DownMouseX, ea.Y - DownMouseY);
                }
                else if (ea.Button == MouseButtons.None)
                {
                    if (State == ViewState.EDIT) View.MouseMove(ea.X, ea.Y);
                }
            };
            Ctrl.MouseDoubleClick += (s, ea) =>
            {
                View.Recenter();
            };
            // Ticks from the renderer drive the simulation: each tick advances the selection by a
            // distance step and then invalidates the GL control so it repaints. In INPUT mode it
            // only repaints.
            View.Refresh += (s, ea) =>
            {
                if (State == ViewState.INPUT)
                {
                    Ctrl.Invalidate();
                    return;
                }
                if ((State == ViewState.SIMULATION) && (Job.MoveList.Any()))
                {
                    if (!SimulationRefresh)
                    {
                        SimulationRefresh = true;

                        int id = View.SelId;
                        double pos = View.SelPos;
                        // With no selection, simulation starts at the beginning of the first move.
                        if (id == -1)
                        {
                            id = 0;
                            pos = 0;
                        }

                        // v in m/min, refresh time in ms
                        double d = (SimulationSpeed * 60 / 1000) / ViewOpts.RefreshTime;
                        ncFcts.TimeIntervalIncrement(Job.MoveList, d, ref id, ref pos);

                        // ncFcts signals the end of the program by setting id to -1; the
                        // simulation then stops, the speed resets to 1 and the tool returns home,
                        // as in StopSimulation.
                        if (id == -1)
                        {
                            SimulationSpeed = 1;
                            State = ViewState.EDIT;
                            CurrentP = Mach.Definition.HomePosXYZ.Clone();
                            CurrentA = Mach.Definition.HomePosABC.Clone();
                            View.SelectMove(new BeldeNia.ncMove(Mach.Definition), CurrentP, CurrentA, 1, Mach.Kin, false);
                            OnSelectionChanged(new SelectionChangedEventArgs(-1, -1));
                        }
                        else
                        {
                            CurrentP = new BeldeNia.ncCoord();
                            CurrentA = new BeldeNia.ncCoord();
                            // The progress within the move, after GetPosFromProgress, becomes the
                            // displayed tool position; SelectionChanged fires on every tick, so
                            // listeners follow the simulated line.
                            ncFcts.GetPosFromProgress(Job.MoveList[id], ref pos, ref CurrentP, ref CurrentA);
                            View.SelectMove(Job.MoveList[id], CurrentP, CurrentA, pos, Mach.Kin, false);
                            OnSelectionChanged(new SelectionChangedEventArgs(id, Job.MoveList[id].Line));
                        }
                        SimulationRefresh = false;
                    }
                }
                Ctrl.Invalidate();
            };
            // A pick from the renderer always ends simulation and resets its speed, except in
            // INPUT mode. A valid id selects that move; anything else returns to home and raises
            // (-1, -1).
            View.MoveSelected += (s, ea) =>
            {
                if (State == ViewState.INPUT) return;
                SimulationSpeed = 1;
                State = ViewState.EDIT;
                if ((ea.id >= 0) && (ea.id < JobMaxId))
                {
                    CurrentP = new BeldeNia.ncCoord();
                    CurrentA = new BeldeNia.ncCoord();
                    // Picking defaults to the end of the move (progress 1) unless
                    // PreciseMouseSelection keeps the exact picked progress.
                    double pos = 1;
                    if (PreciseMouseSelection)
                    {
                        pos = ea.pos;
                    }
                    ncFcts.GetPosFromProgress(Job.MoveList[ea.id], ref pos, ref CurrentP, ref CurrentA);
                    View.SelectMove(Job.MoveList[ea.id], CurrentP, CurrentA, pos, Mach.Kin, true);
                    OnSelectionChanged(new SelectionChangedEventArgs(ea.id, Job.MoveList[ea.id].Line));
                }
                else
                {
                    CurrentP = Mach.Definition.HomePosXYZ.Clone();
                    CurrentA = Mach.Definition.HomePosABC.Clone();
                    View.SelectMove(new BeldeNia.ncMove(Mach.Definition), CurrentP, CurrentA, 1, Mach.Kin, false);
                    OnSelectionChanged(new SelectionChangedEventArgs(-1, -1));
                }
            };

            // Forwards the renderer's measured segment, start point and end point, as this
            // control's MeasureEvent with this control as sender.
            View.Measure += (s, ea) => { MeasureEvent?.Invoke(this, new MeasureEventArgs(ea.X0, ea.Y0, ea.Z0, ea.X1, ea.Y1, ea.Z1)); };
            // Runs when the renderer finishes loading; a G-code load also resets the selection to
            // home and raises FileLoaded before recentering, while an INPUT load only recenters.
            View.EndLoading += (s, ea) =>
            {
                if (State == ViewState.INPUT)
                {
                    // Called when input is a toolpath
                    View.Recenter();
                }
                else
                {
                    // Called when its a gcode file

                    FileLoaded?.Invoke(this, EventArgs.Empty);
                    CurrentP = Mach.Definition.HomePosXYZ.Clone();
                    CurrentA = Mach.Definition.HomePosABC.Clone();
                    View.SelectMove(new BeldeNia.ncMove(Mach.Definition), CurrentP, CurrentA, 1, Mach.Kin, false);
                    OnSelectionChanged(new SelectionChangedEventArgs(-1, -1));
                    View.Recenter();
                }
            };
        }

        /// <summary>Measure Event
        /// MeasureEvent(e.X0, e.Y0, e.Z0, e.X1, e.Y1, e.Z1)
        /// </summary>
        public class MeasureEventArgs : EventArgs
        {
            /// <summary>
            /// X0, Y0, Z0 is the first measured point and X1, Y1, Z1 the second, copied unchanged
            /// from the renderer's measure event.
            /// </summary>
            public double X0, Y0, Z0, X1, Y1, Z1;
            public MeasureEventArgs(double x0, double y0, double z0, double x1, double y1, double z1)
            {
                X0 = x0;
                Y0 = y0;
                Z0 = z0;
                X1 = x1;
                Y1 = y1;
                Z1 = z1;
            }
        }
        public delegate void MeasureEventHandler(object source, MeasureEventArgs e);
        /// <summary>
        /// Raised once per completed measurement started by StartMeasure; subscribers receive both
        /// points in model coordinates as the renderer reports them.
        /// </summary>
        public event MeasureEventHandler MeasureEvent;

    }
}
