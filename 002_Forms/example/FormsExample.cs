// The host's part for the Forms library: a window with the GarnoRen.ncView viewer showing the G-code program named
// on the command line, with the selected line and the load state, Previous/Next, Play/Stop, and the DefGUI (machine)
// and LexerGUI (lexer) dialogs; their Save hands the edited machine back to the viewer through an XML file.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using BeldeNia;
using ZalbeNor;
using ZalbeNor.Forms;

namespace FormsExample
{
    public class ExampleForm : Form
    {
        private readonly GarnoRen.ncView viewer = new GarnoRen.ncView { Dock = DockStyle.Fill };
        private readonly Label loadState = new Label { Dock = DockStyle.Bottom, Height = 20 };
        private readonly Label selection = new Label { Dock = DockStyle.Bottom, Height = 20, Text = "No move selected" };
        /// <summary>
        /// The viewer and the dialogs pass the machine only through this fixed XML file in the temp
        /// folder, which each export and each save rewrites.
        /// </summary>
        private readonly string machineFile = Path.Combine(Path.GetTempPath(), "FormsExample.machine.xml");
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(ncMachine));

        [STAThread]
        public static void Main(string[] args)
        {
            // Only the first argument is used; with none the file is null, the window opens empty
            // and Load skips loading.
            Application.Run(new ExampleForm(args.Length > 0 ? args[0] : null));
        }

        public ExampleForm(string file)
        {
            Text = "ncView example - " + file;
            Size = new Size(900, 650);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            AddButton(buttons, "Previous", viewer.Previous);
            AddButton(buttons, "Next", viewer.Next);
            AddButton(buttons, "Play", () => viewer.PlaySimulation());
            AddButton(buttons, "Stop", viewer.StopSimulation);
            AddButton(buttons, "Machine...", EditMachine);
            AddButton(buttons, "Lexer...", EditLexer);
            // Docking lays out from the last added control back to the first, so the button bar
            // takes the top, loadState the very bottom, selection sits just above it, and the
            // viewer, added first, fills the rest.
            Controls.Add(viewer);
            Controls.Add(selection);
            Controls.Add(loadState);
            Controls.Add(buttons);

            // JobMaxId is shown as the number of moves in the loaded program.
            viewer.FileLoaded += (s, e) => loadState.Text = "File loaded: " + viewer.JobMaxId + " moves";
            viewer.SelectionChanged += (s, e) =>
                selection.Text = e.Line < 0 ? "No move selected" : "Line " + (e.Line + 1) + ": " + viewer.GetLines(e.Line, e.Line)[0];
            Load += (s, e) =>
            {
                // The viewer is started before any file goes in, and the program is handed over as
                // text read whole from disk, not as a path.
                viewer.Start();
                if (file == null) return;
                loadState.Text = "Loading " + file;
                viewer.LoadFile(File.ReadAllText(file));
            };
        }

        private static void AddButton(FlowLayoutPanel panel, string text, Action click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            panel.Controls.Add(button);
        }

        private ncMachine CurrentMachine()
        {
            // The viewer writes its machine to the shared file and it is read back, giving an
            // object the dialogs can edit before it is sent back.
            viewer.ExportCurrentMachine(machineFile);
            using (StreamReader reader = new StreamReader(machineFile))
            {
                return (ncMachine)serializer.Deserialize(reader);
            }
        }

        private void LoadMachine(ncMachine machine)
        {
            using (StreamWriter writer = new StreamWriter(machineFile))
            {
                serializer.Serialize(writer, machine);
            }
            loadState.Text = "Loading the edited machine";
            viewer.LoadMachine(machineFile);
        }

        private void EditMachine()
        {
            ncMachine machine = CurrentMachine();
            using (DefGUI gui = new DefGUI(machine.Definition))
            {
                ShowEditor(gui, gui.saveButton, gui.discardButton, () => machine.Definition = gui.GetDef(), machine);
            }
        }

        private void EditLexer()
        {
            ncMachine machine = CurrentMachine();
            using (LexerGUI gui = new LexerGUI(machine.Lexer, viewer.GetFileContent()))
            {
                ShowEditor(gui, gui.saveButton, gui.discardButton, () => machine.Lexer = gui.GetLexer(), machine);
            }
        }

        // Save takes the dialog's result into the machine and hands it to the viewer; Discard only closes
        private void ShowEditor(Form gui, Button save, Button discard, Action takeResult, ncMachine machine)
        {
            // Each call brings a new dialog, so these handlers never stack; takeResult runs before
            // LoadMachine so the file written holds the edit.
            save.Click += (s, e) =>
            {
                takeResult();
                LoadMachine(machine);
                gui.Close();
            };
            discard.Click += (s, e) => gui.Close();
            // ShowDialog blocks until a button closes the form, after which the caller's using
            // disposes it.
            gui.ShowDialog(this);
        }
    }
}
