using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegration2007;
using OfficeStandIn;

namespace OutlookHost
{
    /// <summary>
    /// Plays Outlook with the add-in loaded: builds the stand-in Outlook, opens the main window, loads
    /// the add-in as the VSTO runtime does and runs the WinForms message loop. Typed commands, from any
    /// thread, run on that UI thread and answer with what a user would see.
    /// </summary>
    public sealed class HostSession
    {
        private readonly string storeFile;
        private readonly string version;
        /// <summary>
        /// Set once, after loading, on success or failure. It is a manual-reset event, so every
        /// later wait passes at once.
        /// </summary>
        private readonly ManualResetEvent ready = new ManualResetEvent(false);
        /// <summary>
        /// Created on the UI thread. Its BeginInvoke is the only route Execute uses to reach that
        /// thread.
        /// </summary>
        private Control invoker;
        private AddInLoader loader;
        /// <summary>
        /// Written before ready is set and read only after a wait on ready, so readers see the
        /// final value.
        /// </summary>
        private string startMessage;

        /// <summary>Prepares a session; the store file (null for none) is read when it runs. Version null: Outlook 2007's.</summary>
        public HostSession(string storeFile, string version = null)
        {
            this.storeFile = storeFile;
            this.version = version;
        }

        /// <summary>The stand-in Outlook.</summary>
        public OutlookApplication Outlook { get; private set; }

        /// <summary>Outlook's main window.</summary>
        public StandInExplorer MainExplorer { get; private set; }

        /// <summary>Once loading is over: "ready: ..." or the load error.</summary>
        public string StartMessage
        {
            get
            {
                // Blocks until Run has finished loading, so the message is never read half-built.
                this.ready.WaitOne();
                return this.startMessage;
            }
        }

        /// <summary>True once quit has run.</summary>
        public bool Exited { get; private set; }

        /// <summary>Starts a session on a new UI thread and returns once the add-in is loaded.</summary>
        public static HostSession Start(string storeFile, string version = null)
        {
            HostSession session = new HostSession(storeFile, version);
            Thread thread = new Thread(session.Run);
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // Returns once loading is over, even if it failed; StartMessage tells which.
            session.ready.WaitOne();
            return session;
        }

        /// <summary>Runs Outlook on the calling (STA) thread until quit.</summary>
        public void Run()
        {
            try
            {
                // The handle binds the control to this thread; commands are posted to it.
                this.invoker = new Control();
                this.invoker.CreateControl();
                this.Outlook = new OutlookApplication(this.storeFile);
                // A null version keeps the default that OutlookApplication sets.
                this.Outlook.Version = this.version ?? this.Outlook.Version;
                this.MainExplorer = this.Outlook.OpenExplorer();
                this.loader = new AddInLoader(new ThisAddIn(), this.Outlook);
                this.loader.Load();
                this.startMessage = "ready: Outlook " + this.Outlook.Version + ", " + this.Outlook.Items.Count + " items, add-in loaded";
            }
            catch (Exception ex)
            {
                // Any setup failure becomes the start message, and the message loop still starts,
                // so commands are still accepted.
                this.startMessage = "error: " + ex;
            }
            // Set outside the try so that waiters are released even after an exception.
            this.ready.Set();
            // The loop has no main form, so it runs until quit calls Application.ExitThread.
            Application.Run();
        }

        /// <summary>
        /// Runs one command line on the UI thread and returns its output. If the command opens a modal
        /// window, returns as soon as the window waits for the user.
        /// </summary>
        public string Execute(string commandLine)
        {
            this.ready.WaitOne();
            // The command's result and the idle handler can both call finish. The lock and the
            // null check keep whichever comes first. For example, a command that opens a modal
            // dialog reports the dialog text, and its own result is dropped once the dialog
            // closes.
            object sync = new object();
            string output = null;
            ManualResetEvent finished = new ManualResetEvent(false);
            Action<string> finish = text =>
            {
                lock (sync)
                {
                    if (output == null)
                    {
                        output = text;
                        finished.Set();
                    }
                }
            };
            // BeginInvoke, not Invoke, so the caller's thread is free to return while the UI
            // thread sits in a dialog's modal loop.
            this.invoker.BeginInvoke(new MethodInvoker(() =>
            {
                EventHandler idle = (sender, e) =>
                {
                    // Idle also fires inside a modal dialog's message loop, which is how a waiting
                    // dialog is noticed while Dispatch has not returned.
                    if (Application.OpenForms.Cast<Form>().Any(f => f.Modal))
                    {
                        finish("(a dialog waits: see forms)");
                    }
                };
                Application.Idle += idle;
                string text;
                try
                {
                    text = this.Dispatch(Tokenize(commandLine));
                }
                catch (Exception ex)
                {
                    // Any failure, including a missing word (index out of range), is reported as
                    // text rather than thrown to the caller.
                    text = "error: " + ex.Message;
                }
                // Removed so that it cannot answer for a later command.
                Application.Idle -= idle;
                finish(text);
            }));
            finished.WaitOne();
            return output;
        }

        private string Dispatch(List<string> words)
        {
            if (words.Count == 0)
            {
                return string.Empty;
            }
            // The words from the third on, joined by single spaces. For example, type Search "two
            // words" gives rest "two words".
            string rest = string.Join(" ", words.Skip(2));
            switch (words[0])
            {
                case "items":
                    // Items are numbered from 1, the same numbering that Item expects.
                    return Lines(this.Outlook.Items.Select((item, i) => (i + 1) + " " + item.Summary));
                case "contact":
                    // The fourth word is optional and defaults to empty; the second and third are
                    // required.
                    return "saved: " + this.Outlook.AddContact(words[1], words[2], words.Count > 3 ? words[3] : string.Empty).Summary;
                case "mail":
                    string from = words[1];
                    // A token such as "Name <box>" splits at '<' into name "Name" and address
                    // "box". Without '<', both take the whole token.
                    int lt = from.IndexOf('<');
                    string name = lt < 0 ? from : from.Substring(0, lt).Trim();
                    string address = lt < 0 ? from : from.Substring(lt + 1).TrimEnd('>');
                    return "received: " + this.Outlook.AddMail(name, address, words[2], words.Skip(3).ToArray()).Summary;
                case "distlist":
                    return "saved: " + this.Outlook.AddDistList(words[1], words.Skip(2).ToArray()).Summary;
                case "delete":
                    StandInItem deleted = this.Item(words[1]);
                    // The result of Delete picks the prefix; the summary is shown either way.
                    return (deleted.Delete() ? "deleted: " : "not deleted: ") + deleted.Summary;
                case "select":
                    // Every word after select is an item number; one bad number fails the whole
                    // command before anything is selected.
                    StandInItem[] selection = words.Skip(1).Select(w => this.Item(w)).ToArray();
                    this.MainExplorer.Select(selection);
                    return "selected: " + string.Join("; ", selection.Select(item => item.Summary));
                case "toolbar":
                    return Lines(this.MainExplorer.Bars.Describe());
                case "click":
                    this.MainExplorer.Bars.Click(words[1]);
                    return "clicked " + words[1];
                case "type":
                    this.MainExplorer.Bars.TypeText(words[1], rest);
                    return "typed \"" + rest + "\" into " + words[1];
                case "open":
                    StandInItem opened = this.Item(words[1]);
                    opened.Display(false);
                    return "opened: " + opened.Summary;
                case "windows":
                    // Lists the explorer first, then each open inspector, and marks whichever
                    // equals ActiveWindow.
                    return Lines(new[] { (object)this.MainExplorer }.Concat(this.Outlook.OpenInspectors).Select(window =>
                        (window == this.MainExplorer ? "explorer" : "inspector " + ((StandInInspector)window).Item.Summary)
                        + (window == this.Outlook.ActiveWindow ? " (active)" : string.Empty)));
                case "ribbon":
                    // Ribbon lines start on a new line after the header, and nothing is added when
                    // the description is empty.
                    return "inspector " + this.Inspector.Item.Summary + Lines(this.Inspector.Ribbon.Describe(), true);
                case "press":
                    this.Inspector.Ribbon.Press(words[1]);
                    return "pressed " + words[1];
                case "menu":
                    return Lines(this.Inspector.Ribbon.OpenMenu(words[1]).Select(entry => entry.Tag + " label=\"" + entry.Label + "\""));
                case "pick":
                    this.Inspector.Ribbon.Pick(words[1], rest);
                    return "picked " + rest;
                case "combo":
                    this.Inspector.Ribbon.ChangeText(words[1], rest);
                    return "changed " + words[1] + " to \"" + rest + "\"";
                case "close":
                    StandInInspector closing = this.Inspector;
                    closing.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olDiscard);
                    // The inspector is kept before closing so that its item can be checked. A null
                    // Item.Inspector afterwards means the window really closed.
                    return (closing.Item.Inspector == null ? "closed: " : "still open: ") + closing.Item.Summary;
                case "forms":
                    return Lines(Application.OpenForms.Cast<Form>().Where(f => f.Visible).SelectMany(DescribeForm));
                case "menus":
                    return Lines(OpenMenus().SelectMany(menu => menu.Items.Cast<ToolStripItem>()).Select(item => "menu item: " + item.Text));
                case "choose":
                    // Matches an item's text exactly against all remaining words joined by spaces,
                    // in any visible drop-down. First throws when nothing matches, which is
                    // reported as an error.
                    ToolStripItem chosen = OpenMenus().SelectMany(menu => menu.Items.Cast<ToolStripItem>()).First(item => item.Text == string.Join(" ", words.Skip(1)));
                    chosen.PerformClick();
                    return "chose " + chosen.Text;
                case "button":
                    // Searches the top visible form's whole control tree, dropping '&' mnemonic
                    // markers first, so a button captioned "&OK" matches OK.
                    Button button = TopForm().Controls.Cast<Control>().SelectMany(Flatten).OfType<Button>()
                        .First(b => b.Visible && b.Text.Replace("&", string.Empty) == string.Join(" ", words.Skip(1)));
                    button.PerformClick();
                    return "clicked button " + button.Text.Replace("&", string.Empty);
                case "fill":
                    // Takes the first visible, enabled text box or combo box in tree order.
                    Control field = TopForm().Controls.Cast<Control>().SelectMany(Flatten)
                        .First(c => c.Visible && c.Enabled && (c is TextBoxBase || c is ComboBox));
                    field.Text = string.Join(" ", words.Skip(1));
                    return "filled \"" + field.Text + "\"";
                case "quit":
                    // Unloads the add-in first, then sets Exited so that the reading loop stops,
                    // then ends Application.Run on this thread.
                    this.loader.Unload();
                    this.Exited = true;
                    Application.ExitThread();
                    return "bye";
                default:
                    return "error: unknown command " + words[0];
            }
        }

        private StandInInspector Inspector
        {
            get
            {
                // Commands that need an item window throw here when none is active, and Execute
                // turns that into an error line.
                StandInInspector inspector = this.Outlook.ActiveInspector;
                if (inspector == null)
                {
                    throw new InvalidOperationException("no open item window");
                }
                return inspector;
            }
        }

        private StandInItem Item(string number)
        {
            // Numbers start at 1: "1" is Items[0]. A non-number throws from int.Parse, and a
            // number past the count throws from the indexer.
            return this.Outlook.Items[int.Parse(number) - 1];
        }

        /// <summary>The pop-up menus now shown; Mono keeps every tool strip in ToolStripManager's private list.</summary>
        private static List<ToolStripDropDown> OpenMenus()
        {
            // Reads a private static field by reflection. Its weak references may point to
            // collected strips, whose null Target is dropped by OfType.
            IEnumerable<WeakReference> strips = (IEnumerable<WeakReference>)typeof(ToolStripManager)
                .GetField("toolstrips", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            return strips.Select(strip => strip.Target).OfType<ToolStripDropDown>().Where(menu => menu.Visible).ToList();
        }

        private static Form TopForm()
        {
            // Takes the last visible form in OpenForms as the topmost one.
            return Application.OpenForms.Cast<Form>().Last(f => f.Visible);
        }

        private static IEnumerable<string> DescribeForm(Form form)
        {
            // The form's header line, then one line per row of list views, list boxes and grids,
            // and one line per other control that has text.
            yield return "form \"" + form.Text + "\"" + (form.Modal ? " (dialog)" : string.Empty);
            foreach (Control control in form.Controls.Cast<Control>().SelectMany(Flatten).Where(c => c.Visible))
            {
                ListView listView = control as ListView;
                if (listView != null)
                {
                    foreach (ListViewItem item in listView.Items)
                    {
                        yield return "  row: " + string.Join(" | ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                    }
                }
                else if (control is ListBox)
                {
                    foreach (object item in ((ListBox)control).Items)
                    {
                        yield return "  row: " + item;
                    }
                }
                else if (control is DataGridView)
                {
                    foreach (DataGridViewRow row in ((DataGridView)control).Rows)
                    {
                        yield return "  row: " + string.Join(" | ", row.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)));
                    }
                }
                else if (!string.IsNullOrEmpty(control.Text))
                {
                    yield return "  " + control.GetType().Name + ": " + control.Text.Replace("&", string.Empty);
                }
            }
        }

        private static IEnumerable<Control> Flatten(Control control)
        {
            // Pre-order: the control itself, then each child's subtree in Controls order.
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Flatten));
        }

        private static string Lines(IEnumerable<string> lines, bool leadingNewLine = false)
        {
            string text = string.Join(Environment.NewLine, lines);
            // The leading newline is added only when there is at least one line, so an empty list
            // gives an empty string.
            return leadingNewLine && text.Length > 0 ? Environment.NewLine + text : text;
        }

        /// <summary>
        /// Splits on whitespace outside double quotes. Quotes toggle quoting and are dropped, and a
        /// quote always starts a word. For example, fill "a  b" "" gives fill, "a  b" and an empty
        /// word. An unclosed quote runs to the end of the line.
        /// </summary>
        private static List<string> Tokenize(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    word = word ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (word != null)
                    {
                        words.Add(word.ToString());
                        word = null;
                    }
                }
                else
                {
                    // A quote in the middle of a word joins the two parts: ab"c d" becomes "abc
                    // d".
                    word = (word ?? new StringBuilder()).Append(c);
                }
            }
            if (word != null)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
