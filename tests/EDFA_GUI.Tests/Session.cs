using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using AmplifierStandIn;
using EYDFA_UART_Protocol_V2;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EDFA_GUI.Tests
{
    /// <summary>
    /// The program's window driven as a user drives it, against the stand-in amplifier. Every
    /// test runs on one Windows Forms thread.
    /// </summary>
    sealed class Session : IDisposable
    {
        public const string Port = "/dev/ttyUSB5";
        /// <summary>
        /// The static initializer starts the worker thread on first use of the class. Every Run
        /// call queues onto this one collection, so tests execute one after another on the same
        /// thread.
        /// </summary>
        private static readonly BlockingCollection<Action> UiWork = StartUiThread();

        public readonly Form1 Form;
        public readonly PtyLink Link;
        /// <summary>
        /// Incremented by CloseMessageBoxes for each ALARM form it closes; tests compare it with 1
        /// to show that a box appears once per alarm change.
        /// </summary>
        public int AlarmBoxes;
        /// <summary>
        /// A Forms timer ticks on the UI thread, and only while messages are being pumped, for
        /// example inside WaitFor or NextTicks.
        /// </summary>
        private readonly System.Windows.Forms.Timer _boxCloser = new System.Windows.Forms.Timer { Interval = 100 };

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            // GetConsumingEnumerable blocks while the queue is empty, so the thread waits for the
            // next test instead of ending. IsBackground lets the process exit without completing
            // the collection.
            var thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            // Windows Forms expects its UI thread to be in a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        public static void Run(Action test)
        {
            // The exception is captured on the UI thread, so it never leaves the worker loop. It
            // is rethrown on the caller's thread with its original stack trace.
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                UiWork.Add(() =>
                {
                    try { test(); }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                // The finally block sets the event on success and on failure, so the caller never
                // waits past the end of the test.
                done.Wait();
            }
            // Stays null when the test passed.
            failure?.Throw();
        }

        /// <summary>
        /// Starts the stand-in of that family (or the device given) when one is given, opens the
        /// window and picks the model; message boxes are counted and closed as they appear.
        /// </summary>
        public Session(string family, string model, float? input = null, Amplifier given = null)
        {
            // With a null family there is no device and no link. Link stays null: Dispose handles
            // that, but Device<T> does not.
            if (family != null)
            {
                // A given device takes precedence over the family; input, when present, overrides
                // its InputPower before the link opens.
                Amplifier device = given ?? Amplifier.Create(family);
                if (input.HasValue) device.InputPower = input.Value;
                Link = new PtyLink(Port, device);
            }
            Form = new Form1();
            Form.Show();
            _boxCloser.Tick += (sender, e) => CloseMessageBoxes();
            _boxCloser.Start();
            // Setting SelectedItem raises the combo box's selection change as a user's choice
            // would.
            if (model != null)
                Find<ComboBox>("comboBox_Model").SelectedItem = model;
        }

        public T Device<T>() where T : Amplifier => (T)Link.Device;
        /// <summary>
        /// Searches nested controls too. Single throws unless exactly one control has the name.
        /// </summary>
        public T Find<T>(string name) where T : Control => (T)Form.Controls.Find(name, true).Single();
        public string Log => Find<TextBox>("textBox6").Text;
        public string Status => Find<TextBox>("textBox_Status").Text;
        public void Click(string button) => Find<Button>(button).PerformClick();

        public void Type(string box, string text) => Find<TextBox>(box).Text = text;

        public void SetAndClick(string box, string text, string button)
        {
            Type(box, text);
            Click(button);
        }

        public void Connect()
        {
            var ports = Find<ComboBox>("comboBox2");
            // Refresh runs first so that the port list already contains Port when it is selected.
            Click("button_Refresh");
            ports.SelectedItem = Port;
            Click("button_Conncet");
        }

        public void ConnectAndWait()
        {
            Connect();
            // Text containing "SN:" is taken as the sign that the status panel has filled after
            // connecting.
            WaitFor(() => Status.Contains("SN:"), "the status panel to fill");
        }

        public void Menu(string item)
        {
            var file = (ToolStripMenuItem)Find<MenuStrip>("menuStrip1").Items["fileToolStripMenuItem"];
            file.DropDownItems[item].PerformClick();
        }

        /// <summary>
        /// Returns null when no such form is open; SingleOrDefault throws if two are open.
        /// </summary>
        public static T OpenForm<T>() where T : Form => Application.OpenForms.OfType<T>().SingleOrDefault();

        public void Mode(string mode) => Find<ComboBox>("comboBox_Mode").SelectedItem = mode;

        /// <summary>
        /// Pumps the message loop until the condition holds, so the status timer ticks.
        /// </summary>
        public void WaitFor(Func<bool> condition, string what, int milliseconds = 6000)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                // The timeout message carries the status panel and the log, so a failure shows
                // what the window displayed.
                if (clock.ElapsedMilliseconds > milliseconds)
                    throw new TimeoutException("Waited for " + what + ". Status:\n" + Status + "\nLog:\n" + Log);
                // DoEvents lets form timers fire on this same thread, including the status refresh
                // and the box closer; Sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Lets the status panel be refreshed once more after the device changed.
        /// </summary>
        public void NextTicks(int ticks = 2)
        {
            var clock = Stopwatch.StartNew();
            // Counts 1000 ms per tick plus 300 ms of slack; the default of 2 ticks pumps for 2300
            // ms.
            while (clock.ElapsedMilliseconds < ticks * 1000 + 300)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private void CloseMessageBoxes()
        {
            // ToList copies the matches first, because closing a form changes
            // Application.OpenForms during enumeration.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Text == "ALARM").ToList())
            {
                AlarmBoxes++;
                box.Close();
            }
        }

        public void Dispose()
        {
            _boxCloser.Dispose();
            if (!Form.IsDisposed)
            {
                // A button showing "Disconnect" means the port is open, so the form is
                // disconnected through it before the link is disposed.
                if (Find<Button>("button_Conncet").Text == "Disconnect")
                    Click("button_Conncet");
                Form.Close();
            }
            // Processes the messages left by Close before the link is torn down.
            Application.DoEvents();
            Link?.Dispose();
        }
    }
}
