/*
 * Builds the objects that property grids edit and decides, per instance, which of their properties
 * are visible. Each nested Edit class copies values out of a model object (ncKin, ncKinElement,
 * ncLexerEntry, ncLexerLink, ncTool, ncMachineDef) in its constructor. It exposes them as
 * attributed properties with categories, display names, editors and converters, and writes them
 * back in a Convert method. The static Update methods wrap an instance's current type descriptor,
 * rebuild chosen property descriptors with extra BrowsableAttribute values, and register the
 * wrapper as a provider for that one instance. They find properties by their exact names in the
 * Edit classes, so renaming a property quietly drops its visibility rule; OffsetsEdit also serves
 * as its own type descriptor to append CustomProperty items to its reflected properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using BeldeNia;

namespace ZalbeNor
{
    /// <summary>
    /// Static visibility helpers plus the nested Edit wrappers. The class declares no fields, so
    /// the wrappers share nothing except an ncMachineDef that a caller may pass to several of them
    /// in turn.
    /// </summary>
    public class CustomAttributes
    {
        #region KinView

        public static void UpdateAttributes(object obj)
        {
            PropertyOverridingTypeDescriptor tdp =
                new PropertyOverridingTypeDescriptor(TypeDescriptor.GetProvider(obj).GetTypeDescriptor(obj));

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(obj))
            {
                var attrs = new List<Attribute>();

                if (attrs.Count > 0)
                {
                    var newPd = TypeDescriptor.CreateProperty(obj.GetType(), pd, attrs.ToArray());
                    tdp.OverrideProperty(newPd);
                }
            }

            // AddProvider with an object argument attaches the provider to this instance only;
            // other instances of the same type keep their reflected properties.
            TypeDescriptor.AddProvider(new TypeDescriptorOverridingProvider(tdp), obj);
        }

        /// <summary>
        /// Hides rotation properties according to the kinematic mode and coordinate definition.
        /// Matching uses a case-sensitive name prefix, so it reaches names spelled Rot1, Rot2,
        /// Rot1ref or Rot2ref but not upper-case names such as ROT1X. Example: mode FourAxisHead
        /// with any definition other than DirVector hides only the Rot2 names; mode Standard hides
        /// both Rot1 and Rot2.
        /// </summary>
        public static void UpdateRotAttributes(object obj, ncMove.KinMode mode, ncMove.KinDefinition coorddef)
        {
            // The wrapped descriptor is whatever the instance resolves to at this moment,
            // including any provider registered by an earlier call, so the new overrides start
            // from what the instance already exposes.
            PropertyOverridingTypeDescriptor tdp =
                new PropertyOverridingTypeDescriptor(TypeDescriptor.GetProvider(obj).GetTypeDescriptor(obj));

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(obj))
            {
                var attrs = new List<Attribute>();

                // The prefix "Rot" covers Rot1 and Rot2 alike, so in these cases every rotation
                // property is hidden, whatever the four-axis test below adds.
                if (mode == ncMove.KinMode.Standard || mode == ncMove.KinMode.Bevel || coorddef == ncMove.KinDefinition.DirVector)
                {
                    if (pd.Name.StartsWith("Rot"))
                    {
                        attrs.Add(new BrowsableAttribute(false));
                    }
                }

                // Four-axis modes keep the first rotation and hide only names beginning with Rot2.
                // If DirVector also applies, a property can collect two Browsable(false)
                // attributes, and since both are false the outcome is the same as with one.
                if (mode == ncMove.KinMode.FourAxisTable || mode == ncMove.KinMode.FourAxisHead)
                {
                    if (pd.Name.StartsWith("Rot2"))
                    {
                        attrs.Add(new BrowsableAttribute(false));
                    }
                }

                // Only properties that gained at least one attribute are handed to
                // OverrideProperty; the others are left out of the wrapper's override set.
                if (attrs.Count > 0)
                {
                    // CreateProperty copies pd and merges in the new attributes, which replace
                    // pd's own BrowsableAttribute of the same type.
                    var newPd = TypeDescriptor.CreateProperty(obj.GetType(), pd, attrs.ToArray());
                    tdp.OverrideProperty(newPd);
                }
            }

            TypeDescriptor.AddProvider(new TypeDescriptorOverridingProvider(tdp), obj);
        }

        /// <summary>
        /// Reveals the tool and holder fields that apply to the current Type and Holder settings.
        /// Most ToolEdit properties named here are declared Browsable(false); D0, L0 and the two
        /// compensations are declared visible and are only hidden here, for the NULL type. Example:
        /// a BULL tool with a non-STL holder shows D, L and RZ plus HolderColor, HolderType, D1,
        /// D2, D3, D4, F1, F2 and TAPPER.
        /// </summary>
        public static void ToolEditUpdateAttributes(ToolEdit tool)
        {
            PropertyOverridingTypeDescriptor tdp =
                new PropertyOverridingTypeDescriptor(TypeDescriptor.GetProvider(tool).GetTypeDescriptor(tool));

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(tool))
            {
                var attrs = new List<Attribute>();

                // Holder fields are looked at only while the Holder flag is set; with it cleared
                // this block adds nothing.
                if (tool.Holder)
                {
                    // Color and type show whenever a holder is attached, whatever the holder type.
                    if (pd.Name == "HolderColor" || pd.Name == "HolderType")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }

                    // STL holders show the file and height fields; any other holder type shows the
                    // seven dimension fields instead.
                    if (tool.HolderType == ncHolder.HolderType.STL)
                    {
                        if (pd.Name == "HolderStlFileName" || pd.Name == "HolderHeightCompensation")
                        {
                            attrs.Add(new BrowsableAttribute(true));
                        }
                    }
                    else
                    {
                        if (pd.Name == "D1" || pd.Name == "D2" || pd.Name == "D3" || pd.Name == "D4" ||
                            pd.Name == "F1" || pd.Name == "F2" || pd.Name == "TAPPER")
                        {
                            attrs.Add(new BrowsableAttribute(true));
                        }
                    }
                }

                // The branches test Type exclusively, so each property gets at most one attribute
                // from this chain, and a type not listed here adds nothing.
                if (tool.Type == ncTool.ToolType.NULL)
                {
                    // A NULL tool has no geometry, so the fields that are visible by default are
                    // hidden.
                    if (pd.Name == "L0" || pd.Name == "D0" || pd.Name == "HeightCompensation" || pd.Name == "RadiusCompensation")
                    {
                        attrs.Add(new BrowsableAttribute(false));
                    }
                }
                else if (tool.Type == ncTool.ToolType.STL)
                {
                    if (pd.Name == "StlFileName")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }
                }
                else if (tool.Type == ncTool.ToolType.CYLINDRICAL)
                {
                    // CYLINDRICAL and BALL expose the same two fields; they differ only in how
                    // ncToolConvert derives RR and RZ from D.
                    if (pd.Name == "D" || pd.Name == "L")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }
                }
                else if (tool.Type == ncTool.ToolType.BALL)
                {
                    if (pd.Name == "D" || pd.Name == "L")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }
                }
                else if (tool.Type == ncTool.ToolType.BULL)
                {
                    // BULL adds RZ to D and L; ncToolConvert works out RR from the two.
                    if (pd.Name == "D" || pd.Name == "L" || pd.Name == "RZ")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }
                }
                else if (tool.Type == ncTool.ToolType.TAPPER)
                {
                    // TAPPER shows H and Beta besides D and L; RR comes from D during conversion.
                    if (pd.Name == "D" || pd.Name == "L" || pd.Name == "H" || pd.Name == "Beta")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }
                }
                else if (tool.Type == ncTool.ToolType.TAPPER_BALL)
                {
                    // TAPPER_BALL shows RZ instead of D; ncToolConvert derives the diameter as 2 *
                    // RZ.
                    if (pd.Name == "RZ" || pd.Name == "L" || pd.Name == "H" || pd.Name == "Beta")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }
                }
                else if (tool.Type == ncTool.ToolType.DRILL)
                {
                    // DRILL shows Alpha, an angle in degrees that ncToolConvert turns into the RZ
                    // value.
                    if (pd.Name == "D" || pd.Name == "L" || pd.Name == "Alpha")
                    {
                        attrs.Add(new BrowsableAttribute(true));
                    }
                }

                if (attrs.Count > 0)
                {
                    var newPd = TypeDescriptor.CreateProperty(tool.GetType(), pd, attrs.ToArray());
                    tdp.OverrideProperty(newPd);
                }
            }

            TypeDescriptor.AddProvider(new TypeDescriptorOverridingProvider(tdp), tool);
        }

        /// <summary>
        /// Hides the members inherited from CollectionBase and gives the ACTIVE OFFSET converter
        /// its list of names. ActiveOffset itself gets no new attribute, so its descriptor is not
        /// replaced.
        /// </summary>
        public static void OffstetsEditUpdateAttributes(OffsetsEdit offsets, ncMove.KinMode mode, ncMove.KinDefinition coorddef, List<string> list)
        {
            PropertyOverridingTypeDescriptor tdp =
                new PropertyOverridingTypeDescriptor(TypeDescriptor.GetProvider(offsets).GetTypeDescriptor(offsets));

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(offsets))
            {
                var attrs = new List<Attribute>();

                // Properties declared on CollectionBase, such as Count, report that class as their
                // ComponentType, so this test hides them while the Edit's own properties remain.
                if (pd.ComponentType.Name == "CollectionBase")
                {
                    attrs.Add(new BrowsableAttribute(false));
                }

                if (pd.Name == "ActiveOffset")
                {
                    // The list is written straight onto the converter instance that pd returns; if
                    // the converter is not a DropDownListTypeConverter, the list is ignored.
                    var converter = pd.Converter as DropDownListTypeConverter;
                    if (converter != null)
                    {
                        converter.valuesList = list;
                    }
                }

                if (attrs.Count > 0)
                {
                    var newPd = TypeDescriptor.CreateProperty(offsets.GetType(), pd, attrs.ToArray());
                    tdp.OverrideProperty(newPd);
                }
            }

            TypeDescriptor.AddProvider(new TypeDescriptorOverridingProvider(tdp), offsets);
        }

        /// <summary>
        /// Hides bound fields that a stock type does not use. Type None hides everything except
        /// Type, grid spacing included. Each cylinder type hides three of the six bounds; for
        /// CylinderZ that leaves Xmax, Zmin and Zmax next to DX and DY.
        /// </summary>
        public static void StockEditUpdateAttributes(StockEdit stock)
        {
            PropertyOverridingTypeDescriptor tdp =
                new PropertyOverridingTypeDescriptor(TypeDescriptor.GetProvider(stock).GetTypeDescriptor(stock));

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(stock))
            {
                var attrs = new List<Attribute>();

                // These are separate if statements, but Type can match only one of them, so no
                // property receives two attributes.
                if (stock.Type == ncStock.StockType.None)
                {
                    if (pd.Name != "Type")
                    {
                        attrs.Add(new BrowsableAttribute(false));
                    }
                }

                if (stock.Type == ncStock.StockType.CylinderX)
                {
                    if (pd.Name == "Ymin" || pd.Name == "Zmin" || pd.Name == "Ymax")
                    {
                        attrs.Add(new BrowsableAttribute(false));
                    }
                }

                if (stock.Type == ncStock.StockType.CylinderY)
                {
                    if (pd.Name == "Xmin" || pd.Name == "Zmin" || pd.Name == "Xmax")
                    {
                        attrs.Add(new BrowsableAttribute(false));
                    }
                }

                if (stock.Type == ncStock.StockType.CylinderZ)
                {
                    if (pd.Name == "Ymin" || pd.Name == "Xmin" || pd.Name == "Ymax")
                    {
                        attrs.Add(new BrowsableAttribute(false));
                    }
                }

                if (attrs.Count > 0)
                {
                    var newPd = TypeDescriptor.CreateProperty(stock.GetType(), pd, attrs.ToArray());
                    tdp.OverrideProperty(newPd);
                }
            }

            TypeDescriptor.AddProvider(new TypeDescriptorOverridingProvider(tdp), stock);
        }

        /// <summary>
        /// Flat, grid-editable copy of an ncKin: three table flags and X/Y/Z triples for two
        /// rotation axes, two origins, the reference translation and the reference rotation. All
        /// values are value types copied in the constructor, so editing the grid leaves the source
        /// ncKin untouched until the caller uses the result of ncKinConvert.
        /// </summary>
        public class KinEdit
        {
            [Category("TABLE")]
            [DisplayName("TABLE X")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean TABLEX { get; set; }

            [Category("TABLE")]
            [DisplayName("TABLE Y")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean TABLEY { get; set; }

            [Category("TABLE")]
            [DisplayName("TABLE Z")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean TABLEZ { get; set; }

            [Category("ROTATION AXIS 1")]
            [DisplayName("X")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ROT1X { get; set; }

            [Category("ROTATION AXIS 1")]
            [DisplayName("Y")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ROT1Y { get; set; }

            [Category("ROTATION AXIS 1")]
            [DisplayName("Z")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ROT1Z { get; set; }

            [Category("ROTATION AXIS 2")]
            [DisplayName("X")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ROT2X { get; set; }

            [Category("ROTATION AXIS 2")]
            [DisplayName("Y")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ROT2Y { get; set; }

            [Category("ROTATION AXIS 2")]
            [DisplayName("Z")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ROT2Z { get; set; }

            [Category("ORIGIN AXIS 1")]
            [DisplayName("X")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ORI1X { get; set; }

            [Category("ORIGIN AXIS 1")]
            [DisplayName("Y")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ORI1Y { get; set; }

            [Category("ORIGIN AXIS 1")]
            [DisplayName("Z")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ORI1Z { get; set; }

            [Category("ORIGIN AXIS 2")]
            [DisplayName("X")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ORI2X { get; set; }

            [Category("ORIGIN AXIS 2")]
            [DisplayName("Y")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ORI2Y { get; set; }

            [Category("ORIGIN AXIS 2")]
            [DisplayName("Z")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double ORI2Z { get; set; }

            /// <summary>
            /// The reference translation and rotation are declared hidden but are still copied in
            /// and out, so their values survive an edit round trip.
            /// </summary>
            [Category("\tREFERENCE TRANSLATION")]
            [DisplayName("X")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double REFX { get; set; }

            [Category("\tREFERENCE TRANSLATION")]
            [DisplayName("Y")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double REFY { get; set; }

            [Category("\tREFERENCE TRANSLATION")]
            [DisplayName("Z")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double REFZ { get; set; }

            [Category("\tREFERENCE ROTATION")]
            [DisplayName("RX")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double REFRX { get; set; }

            [Category("\tREFERENCE ROTATION")]
            [DisplayName("RY")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double REFRY { get; set; }

            [Category("\tREFERENCE ROTATION")]
            [DisplayName("RZ")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double REFRZ { get; set; }

            /// <summary>
            /// kin.Rot and kin.Ori must hold at least two entries each; index 0 feeds the
            /// properties numbered 1 and index 1 feeds those numbered 2.
            /// </summary>
            public KinEdit(ncKin kin)
            {
                TABLEX = kin.TableX;
                TABLEY = kin.TableY;
                TABLEZ = kin.TableZ;

                ROT1X = kin.Rot[0].X;
                ROT1Y = kin.Rot[0].Y;
                ROT1Z = kin.Rot[0].Z;

                ROT2X = kin.Rot[1].X;
                ROT2Y = kin.Rot[1].Y;
                ROT2Z = kin.Rot[1].Z;


                ORI1X = kin.Ori[0].X;
                ORI1Y = kin.Ori[0].Y;
                ORI1Z = kin.Ori[0].Z;


                ORI2X = kin.Ori[1].X;
                ORI2Y = kin.Ori[1].Y;
                ORI2Z = kin.Ori[1].Z;

                REFX = kin.RefTranslation.X;
                REFY = kin.RefTranslation.Y;
                REFZ = kin.RefTranslation.Z;

                REFRX = kin.RefRotation.X;
                REFRY = kin.RefRotation.Y;
                REFRZ = kin.RefRotation.Z;
            }

            /// <summary>
            /// Builds a new ncKin and assumes its constructor provides Rot and Ori slots at indexes
            /// 0 and 1. The elements argument is stored as the same list reference the caller
            /// passed, so later changes to that list are visible through the result.
            /// </summary>
            public ncKin ncKinConvert(List<ncKinElement> elements)
            {
                ncKin result = new ncKin();

                result.TableX = this.TABLEX;
                result.TableY = this.TABLEY;
                result.TableZ = this.TABLEZ;

                result.Rot[0] = new ncCoord(this.ROT1X, this.ROT1Y, this.ROT1Z);
                result.Rot[1] = new ncCoord(this.ROT2X, this.ROT2Y, this.ROT2Z);
                result.Ori[0] = new ncCoord(this.ORI1X, this.ORI1Y, this.ORI1Z);
                result.Ori[1] = new ncCoord(this.ORI2X, this.ORI2Y, this.ORI2Z);
                result.RefTranslation = new ncCoord(this.REFX, this.REFY, this.REFZ);
                result.RefRotation = new ncCoord(this.REFRX, this.REFRY, this.REFRZ);

                result.Elements = elements;

                return result;
            }
        }

        #endregion


        #region KinRenderView

        /// <summary>
        /// Editable view of one ncKinElement and its part: type, STL file, color, display style and
        /// the part position. IsTool and the six translation and rotation values are declared
        /// hidden, but they still pass through the constructor and ncKinElementConvert.
        /// </summary>
        public class ElementEdit
        {
            [Category("GEO")]
            [DisplayName("TYPE")]
            public ncKinElement.ElementType Type { get; set; }

            [Category("GEO")]
            [DisplayName("IS TOOL")]
            [Browsable(false)]
            public Boolean IsTool { get; set; }

            [Category("GEO")]
            [DisplayName("FILE")]
            [Editor(typeof(FileEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(FileTypeConverter))]
            public String StlFileName { get; set; }

            [Category("MISC")]
            [DisplayName("COLOR")]
            [Editor(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ColorTypeConverter))]
            public Color Color { get; set; }

            [Category("MISC")]
            [DisplayName("DISPLAY STYLE")]
            public ncPart.RenderStyle Style { get; set; }

            [Category("TRANSLATION")]
            [DisplayName("X")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double X { get; set; }

            [Category("TRANSLATION")]
            [DisplayName("Y")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Y { get; set; }

            [Category("TRANSLATION")]
            [DisplayName("Z")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Z { get; set; }

            [Category("ROTATION")]
            [DisplayName("RX")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double RX { get; set; }

            [Category("ROTATION")]
            [DisplayName("RY")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double RY { get; set; }

            [Category("ROTATION")]
            [DisplayName("RZ")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double RZ { get; set; }

            [Browsable(false)]
            public ncCoord Scale { get; set; }


            public ElementEdit(ncKinElement el)
            {
                this.Type = el.Type;
                this.IsTool = el.IsTool;
                this.StlFileName = el.Part.StlFileName;
                this.Color = el.Part.Color;
                this.Style = el.Part.Style;


                this.X = el.Part.Position.Translation.X;
                this.Y = el.Part.Position.Translation.Y;
                this.Z = el.Part.Position.Translation.Z;

                this.RX = el.Part.Position.Rotation.X;
                this.RY = el.Part.Position.Rotation.Y;
                this.RZ = el.Part.Position.Rotation.Z;

                // Scale has no grid entry; it goes through Clone both here and in
                // ncKinElementConvert.
                this.Scale = el.Part.Position.Scale.Clone();
            }

            /// <summary>
            /// Builds a new element from the edited values and a new ncPartPos; the sixth
            /// constructor argument is always passed as false.
            /// </summary>
            public ncKinElement ncKinElementConvert()
            {
                ncPartPos pos = new ncPartPos();

                pos.Translation = new ncCoord(this.X, this.Y, this.Z);
                pos.Rotation = new ncCoord(this.RX, this.RY, this.RZ);
                pos.Scale = Scale.Clone();

                return new ncKinElement(this.StlFileName, this.Color, this.Type, this.Style, this.IsTool, false, pos);
            }
        }

        #endregion


        #region ParserView

        /// <summary>
        /// Grid view of an ncLexerEntry: name, color, regex pattern, keep flag and a link count.
        /// </summary>
        public class EntryEdit
        {
            [Category("ENTRY")]
            [DisplayName("NAME")]
            public String CmdName { get; set; }

            [Category("ENTRY")]
            [DisplayName("COLOR")]
            [Editor(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ColorTypeConverter))]
            public Color Color { get; set; }

            [Category("ENTRY")]
            [DisplayName("REGEX PATTERN")]
            [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Pattern { get; set; }

            [Category("ENTRY")]
            [DisplayName("KEEP IF FOUND")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean KeepIfFound { get; set; }

            [Category("ENTRY")]
            [DisplayName("LINKS NB")]
            [TypeConverter(typeof(PositiveIntegerTypeConverter))]
            public Int32 LinkNb { get; set; }

            public EntryEdit(ncLexerEntry entry)
            {
                CmdName = entry.CmdName;
                Color = entry.Color;
                Pattern = entry.Pattern;
                KeepIfFound = entry.KeepIfFound;
                // The count goes through LINQ Count(), so Links only has to be enumerable.
                LinkNb = entry.Links.Count();
            }

            /// <summary>
            /// Constructs a new entry from four of the edited values; LinkNb is not passed to it.
            /// </summary>
            public ncLexerEntry ncLexerEntryConvert()
            {
                return new ncLexerEntry(this.Color, this.CmdName, this.Pattern, this.KeepIfFound);
            }
        }

        /// <summary>
        /// Grid view of an ncLexerLink. The constructor copies four fields, and ncLexerLinkConvert
        /// passes them back in the order pattern, command type, extract flag, match id, which
        /// differs from the order of the properties here.
        /// </summary>
        public class LinkEdit
        {
            [Category("LINK")]
            [DisplayName("TYPE")]
            public ncLexerLink.CmdType Cmd { get; set; }

            [Category("LINK")]
            [DisplayName("REGEX PATTERN")]
            [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public String Pattern { get; set; }

            [Category("LINK")]
            [DisplayName("MATCH ID")]
            [TypeConverter(typeof(PositiveIntegerTypeConverter))]
            public int ExtractId { get; set; }

            [Category("LINK")]
            [DisplayName("MATCH EXTRACT")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public bool Extract { get; set; }

            public LinkEdit(ncLexerLink link)
            {
                Cmd = link.Cmd;
                Pattern = link.Pattern;
                ExtractId = link.ExtractId;
                Extract = link.Extract;
            }

            public ncLexerLink ncLexerLinkConvert()
            {
                return new ncLexerLink(Pattern, Cmd, Extract, ExtractId);
            }
        }

        #endregion



        #region EditWindow

        #region ToolEdit

        /// <summary>
        /// Grid view of an ncTool and its optional holder. Geometry and holder properties start
        /// hidden, and ToolEditUpdateAttributes reveals the subset that fits the current Type and
        /// holder choice. The constructor spreads the model's parameter arrays over named
        /// properties, and ncToolConvert recombines them into constructor arguments, deriving some
        /// of them per tool type.
        /// </summary>
        public class ToolEdit
        {
            #region Main

            /// <summary>
            /// The tab characters at the start of category names affect sorting: in a grid that
            /// orders categories alphabetically, two tabs come before one and one before none, so
            /// MAIN appears first, GEOMETRY second and HOLDER after them.
            /// </summary>
            [Category("\t\tMAIN")]
            [DisplayName("NB")]
            [TypeConverter(typeof(IntegerTypeConverter))]
            public Int32 Nb { get; set; }

            [Category("\t\tMAIN")]
            [DisplayName("TYPE")]
            public ncTool.ToolType Type { get; set; }

            [Category("\t\tMAIN")]
            [DisplayName("COLOR")]
            [Editor(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ColorTypeConverter))]
            public Color Color { get; set; }

            [Category("\t\tMAIN")]
            [DisplayName("NAME")]
            public String Name { get; set; }
            

            /// <summary>
            /// Axis is hidden but copied in and out, so ncToolConvert keeps the source tool's axis
            /// for every type except NULL.
            /// </summary>
            [Category("\t\tMAIN")]
            [DisplayName("AXIS")]
            [Browsable(false)]
            public ncTool.ToolAxis Axis { get; set; }

            [Category("\t\tMAIN")]
            [DisplayName("HEIGHT COMPENSATION")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double HeightCompensation { get; set; }

            [Category("\t\tMAIN")]
            [DisplayName("RADIUS COMPENSATION")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            public Double RadiusCompensation { get; set; }

            /// <summary>
            /// The flag stands for the presence of tool.Holder: the constructor sets it from a null
            /// test, and ncToolConvert builds a holder only while it is true.
            /// </summary>
            [Category("\t\tMAIN")]
            [DisplayName("ADD TOOL HOLDER")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean Holder { get; set; }

            #endregion


            #region Geometry

            /// <summary>
            /// All geometry fields below are declared hidden except D0 and L0;
            /// ToolEditUpdateAttributes decides their visibility per tool type by these exact
            /// property names.
            /// </summary>
            [Category("\tGEOMETRY")]
            [DisplayName("FILE")]
            [Editor(typeof(FileEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(FileTypeConverter))]
            [Browsable(false)]
            public String StlFileName { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double H { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double L { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double D { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double RR { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double RZ { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double Alpha { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double Beta { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            public Double D0 { get; set; }

            [Category("\tGEOMETRY")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            public Double L0 { get; set; }

            #endregion


            #region Holder

            /// <summary>
            /// Holder fields start hidden. They appear only while Holder is true, and HolderType
            /// chooses between the STL file fields and the seven dimension fields.
            /// </summary>
            [Category("HOLDER")]
            [DisplayName("COLOR")]
            [Editor(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ColorTypeConverter))]
            [Browsable(false)]
            public Color HolderColor { get; set; }

            [Category("HOLDER")]
            [DisplayName("TYPE")]
            [Browsable(false)]
            public ncHolder.HolderType HolderType { get; set; }

            [Category("HOLDER")]
            [DisplayName("HEIGHT")]
            [Browsable(false)]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double HolderHeightCompensation { get; set; }

            [Category("HOLDER")]
            [DisplayName("FILE")]
            [Editor(typeof(FileEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(FileTypeConverter))]
            [Browsable(false)]
            public String HolderStlFileName { get; set; }

            [Category("HOLDER")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double D1 { get; set; }

            [Category("HOLDER")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double D2 { get; set; }

            [Category("HOLDER")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double D3 { get; set; }

            [Category("HOLDER")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double D4 { get; set; }

            [Category("HOLDER")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double F1 { get; set; }

            [Category("HOLDER")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double F2 { get; set; }

            [Category("HOLDER")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            [Browsable(false)]
            public Double TAPPER { get; set; }

            #endregion


            public ToolEdit(ncTool tool)
            {
                #region Holder

                // A non-null holder sets the flag and copies color, type and height. For a non-STL
                // holder, Parameters must hold at least seven values, read in the order D1, D2,
                // D3, D4, F1, F2, TAPPER, the same order the ncHolder constructor in ncToolConvert
                // receives them.
                if (tool.Holder != null)
                {
                    Holder = true;
                    HolderColor = tool.Holder.Color;
                    HolderType = tool.Holder.Type;
                    HolderHeightCompensation = tool.Holder.HeightComp;

                    if (HolderType == ncHolder.HolderType.STL)
                    {
                        HolderStlFileName = tool.Holder.StlFileName;
                    }
                    else
                    {
                        D1 = tool.Holder.Parameters[0];
                        D2 = tool.Holder.Parameters[1];
                        D3 = tool.Holder.Parameters[2];
                        D4 = tool.Holder.Parameters[3];
                        F1 = tool.Holder.Parameters[4];
                        F2 = tool.Holder.Parameters[5];
                        TAPPER = tool.Holder.Parameters[6];
                    }
                }
                else
                {
                    Holder = false;
                }

                Type = tool.Type;

                #endregion

                Name = tool.Name;
                Color = tool.Color;
                Nb = tool.Nb;
                Axis = tool.Axis;

                #region Geometry

                // NULL tools copy neither geometry nor compensation, so those properties keep
                // their default of zero.
                if (tool.Type == ncTool.ToolType.NULL)
                {
                }
                else
                {
                    HeightCompensation = tool.HeightComp;
                    RadiusCompensation = tool.RadiusComp;

                    if (tool.Type == ncTool.ToolType.STL)
                    {
                        StlFileName = tool.StlFileName;
                    }
                    else
                    {
                        // Parameters maps by index to H, L, D, RR, RZ, Alpha, Beta, D0, L0 and
                        // must hold at least nine entries; ncToolConvert passes them to the ncTool
                        // constructor in the same order.
                        H = tool.Parameters[0];
                        L = tool.Parameters[1];
                        D = tool.Parameters[2];
                        RR = tool.Parameters[3];
                        RZ = tool.Parameters[4];
                        Alpha = tool.Parameters[5];
                        Beta = tool.Parameters[6];
                        D0 = tool.Parameters[7];
                        L0 = tool.Parameters[8];
                    }
                }

                #endregion
            }

            /// <summary>
            /// Turns the edited values into a new ncTool. The type decides which geometry values
            /// come from the grid and which are derived, so for the listed types any leftover
            /// values in hidden fields are ignored; only the default branch passes every field as
            /// it stands.
            /// </summary>
            public ncTool ncToolConvert()
            {
                ncTool result;

                switch (Type)
                {
                    case ncTool.ToolType.NULL:
                        // NULL returns here, before Axis and Holder are assigned below, so a NULL
                        // tool gets whatever the three-argument constructor gives it.
                        return new ncTool(Name, Nb, Color);

                    case ncTool.ToolType.STL:
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation, StlFileName, null);
                        break;

                    case ncTool.ToolType.CYLINDRICAL:
                        // Cylindrical: H is set equal to L, RR to half the diameter, and RZ, Alpha
                        // and Beta to zero. Example: D = 10, L = 40 gives H = 40 and RR = 5.
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation,
                        L, L, D, D / 2, 0, 0, 0, D0, L0, null);
                        break;

                    case ncTool.ToolType.BALL:
                        // Ball: RR is zero and RZ is the radius. Example: D = 8 gives RZ = 4.
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation,
                        L, L, D, 0, D / 2, 0, 0, D0, L0, null);
                        break;

                    case ncTool.ToolType.BULL:
                        // Bull: RZ is entered and RR is the rest of the radius. Example: D = 10,
                        // RZ = 2 gives RR = 10 / 2 - 2 = 3; an RZ larger than half of D makes RR
                        // negative.
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation,
                        L, L, D, D / 2 - RZ, RZ, 0, 0, D0, L0, null);
                        break;

                    case ncTool.ToolType.TAPPER:
                        // Taper: H and Beta are entered separately, RR is half of D, and RZ and
                        // Alpha are zero.
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation,
                        H, L, D, D / 2, 0, 0, Beta, D0, L0, null);
                        break;

                    case ncTool.ToolType.TAPPER_BALL:
                        // Taper ball: the diameter slot is derived from RZ. Example: RZ = 3 gives
                        // D = 6, RR = 0 and RZ = 3, with H, L and Beta as entered.
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation,
                        H, L, 2 * RZ, 0, RZ, 0, Beta, D0, L0, null);
                        break;

                    case ncTool.ToolType.DRILL:
                        // Drill: Alpha is in degrees and is converted to radians before the
                        // tangent. Example: D = 10, Alpha = 45 gives RR = 5 and RZ = 5 * tan(45°)
                        // = 5; as Alpha nears 90 the tangent grows without bound.
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation,
                        L, L, D, D / 2, D / 2 * Math.Tan(Alpha * Math.PI / 180), Alpha, 0, D0, L0, null);
                        break;

                    default:
                        // Any type without its own case passes every edited geometry value through
                        // unchanged.
                        result = new ncTool(Name, Nb, Color, HeightCompensation, RadiusCompensation,
                        H, L, D, RR, RZ, Alpha, Beta, D0, L0, null);
                        break;
                }

                result.Axis = this.Axis;

                // While Holder is false, no holder is assigned here.
                if (Holder)
                {
                    // An STL holder uses color, height and file. The dimension constructor takes
                    // no height, so HolderHeightCompensation is dropped for non-STL holders.
                    if (HolderType == ncHolder.HolderType.STL)
                    {
                        result.Holder = new ncHolder(HolderColor, HolderHeightCompensation, HolderStlFileName);
                    }
                    else
                    {
                        result.Holder = new ncHolder(HolderColor, D1, D2, D3, D4, F1, F2, TAPPER);
                    }
                }

                return result;
            }
        }

        #endregion


        #region StockEdit

        /// <summary>
        /// Grid view of the machine's default stock: its type, a min corner, a max corner and a
        /// two-axis grid spacing.
        /// </summary>
        public class StockEdit
        {
            [Category("\t\tTYPE")]
            public ncStock.StockType Type { get; set; }

            [Category("\tMIN")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Xmin { get; set; }

            [Category("\tMIN")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Ymin { get; set; }

            [Category("\tMIN")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Zmin { get; set; }

            [Category("MAX")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Xmax { get; set; }

            [Category("MAX")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Ymax { get; set; }

            [Category("MAX")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Zmax { get; set; }

            [Category("GRID")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double DX { get; set; }

            [Category("GRID")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double DY { get; set; }

            public StockEdit(ncMachineDef def)
            {
                Type = def.DefaultStock.Type;

                Xmin = def.DefaultStock.Min.X;
                Ymin = def.DefaultStock.Min.Y;
                Zmin = def.DefaultStock.Min.Z;

                Xmax = def.DefaultStock.Max.X;
                Ymax = def.DefaultStock.Max.Y;
                Zmax = def.DefaultStock.Max.Z;

                DX = def.DefaultStock.GridSpacing.X;
                DY = def.DefaultStock.GridSpacing.Y;
            }

            /// <summary>
            /// Writes into the def passed in and returns that same instance. Each axis is sorted so
            /// that Min holds the smaller value, whichever corner field it was typed into. Example:
            /// Xmin = 50, Xmax = -10 stores Min.X = -10 and Max.X = 50. The Z of the grid spacing
            /// is always written as 0.
            /// </summary>
            public ncMachineDef ncMachineDefConvert(ncMachineDef def)
            {
                def.DefaultStock.Type = Type;
                def.DefaultStock.Min = new ncCoord(Math.Min(Xmin, Xmax), Math.Min(Ymin, Ymax), Math.Min(Zmin, Zmax));
                def.DefaultStock.Max = new ncCoord(Math.Max(Xmin, Xmax), Math.Max(Ymin, Ymax), Math.Max(Zmin, Zmax));
                def.DefaultStock.GridSpacing = new ncCoord(DX, DY, 0);
                return def;
            }
        }

        #endregion


        #region MainEdit

        /// <summary>
        /// Grid view of the general machine settings: kinematic mode, coordinate definition,
        /// default rapid speed, feed and work plane, the relative-coordinates flag and the arc
        /// settings.
        /// </summary>
        public class MainEdit
        {
            #region Main

            [Category("MAIN")]
            [DisplayName("MODE")]
            public ncMove.KinMode Mode { get; set; }

            [Category("MAIN")]
            [DisplayName("COORDINATE DEFINITION")]
            public ncMove.KinDefinition CoordDef { get; set; }

            [Category("MAIN")]
            [DisplayName("DEFAULT RAPID SPEED")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            public Double RapidSpeed { get; set; }

            [Category("MAIN")]
            [DisplayName("DEFAULT FEED RATE")]
            [TypeConverter(typeof(PositiveDoubleTypeConverter))]
            public Double Feed { get; set; }

            [Category("MAIN")]
            [DisplayName("DEFAULT WORK PLANE")]
            public ncMove.WorkingPlane WorkPlane { get; set; }

            #endregion

            /// <summary>
            /// This one check box drives both the linear and the rotary relative modes on the way
            /// back.
            /// </summary>
            [Category("LINEAR")]
            [DisplayName("RELATIVE COORRDINATES")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean Relative { get; set; }


            #region Arcs

            [Category("ARCS")]
            [DisplayName("IJK TYPE")]
            public ncMove.ArcType IJKType { get; set; }

            [Category("ARCS")]
            [DisplayName("AUTO DETECT TYPE")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean IJKModeAutoDetect { get; set; }

            [Category("ARCS")]
            [DisplayName("AUTO CORRECTION")]
            [Editor(typeof(CheckEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public Boolean CircularMoveCorrection { get; set; }

            #endregion


            /// <summary>
            /// Only XYZRelative is read into Relative; ABCRelative is written by
            /// ncMachineDefConvert but never shown.
            /// </summary>
            public MainEdit(ncMachineDef def)
            {
                Mode = def.Mode;
                CoordDef = def.CoordDef;
                RapidSpeed = def.DefaultRapidSpeed;
                Feed = def.DefaultFeedRate;
                WorkPlane = def.DefaultWorkPlane;

                Relative = def.XYZRelative;
                IJKType = def.IJKType;
                IJKModeAutoDetect = def.IJKModeAutoDetect;
                CircularMoveCorrection = def.CircularMoveCorrection;
            }

            /// <summary>
            /// Updates def in place and returns it. The single Relative flag goes to both
            /// XYZRelative and ABCRelative, so a def that had them different comes back with both
            /// equal.
            /// </summary>
            public ncMachineDef ncMachineDefConvert(ncMachineDef def)
            {
                def.Mode = Mode;
                def.CoordDef = CoordDef;
                def.DefaultRapidSpeed = RapidSpeed;
                def.DefaultFeedRate = Feed;
                def.DefaultWorkPlane = WorkPlane;

                def.XYZRelative = Relative;
                def.ABCRelative = Relative;
                def.IJKType = IJKType;
                def.IJKModeAutoDetect = IJKModeAutoDetect;
                def.CircularMoveCorrection = CircularMoveCorrection;

                return def;
            }
        }

        #endregion


        #region HomeEdit

        /// <summary>
        /// Home position in X, Y and Z plus two rotations. Rot1 and Rot2 map to the X and Y of
        /// HomePosABC.
        /// </summary>
        public class HomeEdit
        {
            [Category("XYZ")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double X { get; set; }

            [Category("XYZ")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Y { get; set; }

            [Category("XYZ")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Z { get; set; }

            [Category("ROT")]
            [DisplayName("ROT1")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Rot1 { get; set; }

            [Category("ROT")]
            [DisplayName("ROT2")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Rot2 { get; set; }

            public HomeEdit(ncMachineDef def)
            {
                X = def.HomePosXYZ.X;
                Y = def.HomePosXYZ.Y;
                Z = def.HomePosXYZ.Z;
                Rot1 = def.HomePosABC.X;
                Rot2 = def.HomePosABC.Y;
            }

            /// <summary>
            /// Writes both positions into def and returns it; HomePosABC.Z is set to 0, replacing
            /// whatever def held there.
            /// </summary>
            public ncMachineDef ncMachineDefConvert(ncMachineDef def)
            {
                def.HomePosXYZ = new ncCoord(X, Y, Z);
                def.HomePosABC = new ncCoord(Rot1, Rot2, 0);
                return def;
            }
        }

        #endregion


        #region ConversionsEdit

        /// <summary>
        /// One conversion factor per address: X, Y, Z, I, J, K, the two rotations (stored as
        /// factors A and B), F, S, R and an angle factor. The constructor and ncMachineDefConvert
        /// mirror each other, so an Edit left unchanged writes back the same values.
        /// </summary>
        public class ConversionsEdit
        {
            [Category("XYZ")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double X { get; set; }

            [Category("XYZ")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Y { get; set; }

            [Category("XYZ")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Z { get; set; }

            [Category("IJK")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double I { get; set; }

            [Category("IJK")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double J { get; set; }

            [Category("IJK")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double K { get; set; }

            [Category("ROT")]
            [DisplayName("ROT1")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Rot1 { get; set; }

            [Category("ROT")]
            [DisplayName("ROT2")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Rot2 { get; set; }

            [Category("OTHER")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double F { get; set; }

            [Category("OTHER")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double S { get; set; }

            [Category("OTHER")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double R { get; set; }

            [Category("OTHER")]
            [DisplayName("ANGLE")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Angle { get; set; }

            public ConversionsEdit(ncMachineDef def)
            {
                X = def.ConversionFactorX;
                Y = def.ConversionFactorY;
                Z = def.ConversionFactorZ;
                I = def.ConversionFactorI;
                J = def.ConversionFactorJ;
                K = def.ConversionFactorK;
                Rot1 = def.ConversionFactorA;
                Rot2 = def.ConversionFactorB;
                F = def.ConversionFactorF;
                S = def.ConversionFactorS;
                R = def.ConversionFactorR;
                Angle = def.ConversionFactorAngle;
            }

            /// <summary>
            /// Overwrites all twelve factors on def and returns the same instance.
            /// </summary>
            public ncMachineDef ncMachineDefConvert(ncMachineDef def)
            {
                def.ConversionFactorX = X;
                def.ConversionFactorY = Y;
                def.ConversionFactorZ = Z;
                def.ConversionFactorI = I;
                def.ConversionFactorJ = J;
                def.ConversionFactorK = K;
                def.ConversionFactorA = Rot1;
                def.ConversionFactorB = Rot2;
                def.ConversionFactorF = F;
                def.ConversionFactorS = S;
                def.ConversionFactorR = R;
                def.ConversionFactorAngle = Angle;
                return def;
            }
        }

        #endregion


        #region OffsetsEdit

        /// <summary>
        /// Reference position plus the name of the active offset table, and at the same time a
        /// collection of CustomProperty items that show up in the grid as extra properties.
        /// Implementing ICustomTypeDescriptor lets it answer property queries itself: the reflected
        /// properties come first, followed by one descriptor for each CustomProperty.
        /// </summary>
        public class OffsetsEdit : System.Collections.CollectionBase, ICustomTypeDescriptor
        {
            /// <summary>
            /// Two leading tabs sort this category ahead of ACTIVE OFFSET, which has one.
            /// </summary>
            [Category("\t\tREFRENCE POSITION")]
            [DisplayName("X")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Xref { get; set; }

            [Category("\t\tREFRENCE POSITION")]
            [DisplayName("Y")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Yref { get; set; }

            [Category("\t\tREFRENCE POSITION")]
            [DisplayName("Z")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Zref { get; set; }

            [Category("\t\tREFRENCE POSITION")]
            [DisplayName("ROT1")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Rot1ref { get; set; }

            [Category("\t\tREFRENCE POSITION")]
            [DisplayName("ROT2")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Rot2ref { get; set; }

            /// <summary>
            /// Holds a table name chosen from the list that OffstetsEditUpdateAttributes gives the
            /// converter.
            /// </summary>
            [Category("\tACTIVE OFFSET")]
            [TypeConverter(typeof(DropDownListTypeConverter))]
            [DisplayName("ACTIVE OFFSET")]
            public String ActiveOffset { get; set; }

            /// <summary>
            /// Copies the reference shift, keeping only X and Y of ABC, and takes the name of the
            /// first active offset table. If no table is active, ActiveOffset stays null.
            /// </summary>
            public OffsetsEdit(ncMachineDef def)
            {
                Xref = def.ReferenceShift.XYZ.X;
                Yref = def.ReferenceShift.XYZ.Y;
                Zref = def.ReferenceShift.XYZ.Z;
                Rot1ref = def.ReferenceShift.ABC.X;
                Rot2ref = def.ReferenceShift.ABC.Y;

                for (int i = 0; i < def.OffsetTables.Count(); i++)
                {
                    if (def.OffsetTables[i].Active)
                    {
                        ActiveOffset = def.OffsetTables[i].Name;
                        break;
                    }
                }
            }

            /// <summary>
            /// Writes the reference shift back with ABC.Z set to 0, then makes active every table
            /// whose name equals ActiveOffset and inactive the rest. Example: tables A (active) and
            /// B with ActiveOffset = "B" leave A inactive and B active. A null or unknown name
            /// leaves every table inactive, and tables sharing the chosen name are all made active.
            /// </summary>
            public ncMachineDef ncMachineDefConvert(ncMachineDef def)
            {
                def.ReferenceShift.XYZ = new ncCoord(Xref, Yref, Zref);
                def.ReferenceShift.ABC = new ncCoord(Rot1ref, Rot2ref, 0);

                for (int i = 0; i < def.OffsetTables.Count(); i++)
                {
                    if (def.OffsetTables[i].Name == ActiveOffset)
                    {
                        def.OffsetTables[i].Active = true;
                    }
                    else
                    {
                        def.OffsetTables[i].Active = false;
                    }
                }
                return def;
            }

            /// <summary>
            /// Items added here become extra grid properties through GetProperties(Attribute[]).
            /// </summary>
            public void Add(CustomProperty Value)
            {
                base.List.Add(Value);
            }
            /// <summary>
            /// The getter casts, so an item of another type placed in the underlying list would
            /// throw InvalidCastException here.
            /// </summary>
            public CustomProperty this[int index]
            {
                get { return ((CustomProperty)List[index]); }
                set { List[index] = value; }
            }

            #region TypeDescriptor Implementation
            /// <summary>
            /// Get Class Name
            /// </summary>
            /// <returns>String</returns>
            public String GetClassName()
            {
                // The true argument in these calls makes TypeDescriptor skip this object's
                // ICustomTypeDescriptor implementation, so the defaults come from reflection
                // instead of calling back into these same methods without end.
                return TypeDescriptor.GetClassName(this, true);
            }

            /// <summary>
            /// GetAttributes
            /// </summary>
            /// <returns>AttributeCollection</returns>
            public AttributeCollection GetAttributes()
            {
                return TypeDescriptor.GetAttributes(this, true);
            }

            /// <summary>
            /// GetComponentName
            /// </summary>
            /// <returns>String</returns>
            public String GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this, true);
            }

            /// <summary>
            /// GetConverter
            /// </summary>
            /// <returns>TypeConverter</returns>
            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(this, true);
            }

            /// <summary>
            /// GetDefaultEvent
            /// </summary>
            /// <returns>EventDescriptor</returns>
            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }

            /// <summary>
            /// GetDefaultProperty
            /// </summary>
            /// <returns>PropertyDescriptor</returns>
            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }

            /// <summary>
            /// GetEditor
            /// </summary>
            /// <param name="editorBaseType">editorBaseType</param>
            /// <returns>object</returns>
            public object GetEditor(Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(this, editorBaseType, true);
            }

            /// <summary>
            /// GetEvents
            /// </summary>
            /// <param name="attributes">attributes</param>
            /// <returns>EventDescriptorCollection</returns>
            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this, attributes, true);
            }

            /// <summary>
            /// GetEvents
            /// </summary>
            /// <returns>EventDescriptorCollection</returns>
            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            /// <summary>
            /// GetProperties
            /// </summary>
            /// <returns>PropertyDescriptorCollection</returns>
            public PropertyDescriptorCollection GetProperties()
            {
                // This parameterless overload returns only the reflected properties; the
                // CustomProperty items are added only by the overload that takes attributes.
                return TypeDescriptor.GetProperties(this, true);
            }

            /// <summary>
            /// GetPropertyOwner
            /// </summary>
            /// <param name="pd">pd</param>
            /// <returns>object</returns>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                // Every property, reflected or custom, is treated as belonging to this object.
                return this;
            }

            /// <summary>
            /// GetProperties
            /// </summary>
            /// <param name="attributes">attributes</param>
            /// <returns>PropertyDescriptorCollection</returns>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // The caller's filter attributes are copied and a DoubleTypeConverter attribute is
                // appended, so every custom descriptor receives that converter; a null filter
                // becomes an empty list first, and the caller's array is not changed.
                List<Attribute> temp = attributes == null ? new List<Attribute>() : attributes.ToList();
                temp.Add(new TypeConverterAttribute(typeof(DoubleTypeConverter)));
                Attribute[] customAttributes = temp.ToArray();

                //Get properties from attributes
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
                // Sized for the reflected properties followed by all custom items: reflected ones
                // fill the first pdc.Count slots and custom item i goes to slot pdc.Count + i.
                // Example: 6 reflected properties and 2 items give 8 slots, with the items at 6
                // and 7.
                PropertyDescriptor[] arrPDC = new PropertyDescriptor[((this.Count + pdc.Count))];

                //Copy the original PDC
                for (int i = 0; i < pdc.Count; i++)
                    arrPDC[i] = pdc[i];

                //Add custom ones passed through CustomProperty collection
                for (int i = 0; i < this.Count; i++)
                {
                    CustomProperty cp = ((CustomProperty)this[i]);
                    // Custom items are added whether or not they match the filter; the filter
                    // attributes and the converter go to the CustomPropertyDescriptor constructor
                    // together.
                    arrPDC[pdc.Count + i] = new CustomPropertyDescriptor(ref cp, customAttributes);
                }
                //Return the joined collection
                return new PropertyDescriptorCollection(arrPDC);
            }
            #endregion
        }

        #endregion


        #region PartEdit

        /// <summary>
        /// Placement of the part: translation, rotation and a centering choice per axis, copied
        /// from def.PartPositioning and written back to it. The tab in front of ROTATION sorts that
        /// category ahead of CENTERING and TRANSLATION.
        /// </summary>
        public class PartEdit
        {

            [Category("TRANSLATION")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double X { get; set; }

            [Category("TRANSLATION")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Y { get; set; }

            [Category("TRANSLATION")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double Z { get; set; }

            [Category("\tROTATION")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double RX { get; set; }

            [Category("\tROTATION")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double RY { get; set; }

            [Category("\tROTATION")]
            [TypeConverter(typeof(DoubleTypeConverter))]
            public Double RZ { get; set; }

            [Category("CENTERING")]
            [DisplayName("X")]
            public ncPartPos.CenteringType CX { get; set; }

            [Category("CENTERING")]
            [DisplayName("Y")]
            public ncPartPos.CenteringType CY { get; set; }

            [Category("CENTERING")]
            [DisplayName("Z")]
            public ncPartPos.CenteringType CZ { get; set; }

            public PartEdit(ncMachineDef def)
            {
                X = def.PartPositioning.Translation.X;
                Y = def.PartPositioning.Translation.Y;
                Z = def.PartPositioning.Translation.Z;

                RX = def.PartPositioning.Rotation.X;
                RY = def.PartPositioning.Rotation.Y;
                RZ = def.PartPositioning.Rotation.Z;

                CX = def.PartPositioning.CenteringTypeX;
                CY = def.PartPositioning.CenteringTypeY;
                CZ = def.PartPositioning.CenteringTypeZ;
            }

            /// <summary>
            /// Writes into def.PartPositioning in place and returns the same def.
            /// </summary>
            public ncMachineDef ncMachineDefConvert(ncMachineDef def)
            {
                def.PartPositioning.Translation = new ncCoord(X, Y, Z);
                def.PartPositioning.Rotation = new ncCoord(RX, RY, RZ);
                def.PartPositioning.CenteringTypeX = CX;
                def.PartPositioning.CenteringTypeY = CY;
                def.PartPositioning.CenteringTypeZ = CZ;

                return def;
            }
        }

        #endregion

        #endregion
    }
}
