/*
 * A Windows Forms window with two buttons drives a COM automation session of the e3 application.
 * Start creates an application object, reads its current job, reports whether a project is open
 * and creates a project named Demo when none is. Stop first probes for a running instance through
 * the CT.Application class name. It then creates its own application object and either quits the
 * application when no project is open or closes the open project. Each handler that obtains a job
 * releases it before the application object.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace WindowsApplication1
{
    public class Form1 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button _Button2;

        private System.Windows.Forms.Button _Button1;

        private IContainer components;

        [STAThread]
        public static void Main()
        {
            Application.Run(new Form1());
        }

        public Form1()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        internal virtual System.Windows.Forms.Button Button1
        {
            get { return _Button1; }
            // Synchronized locks the form instance, so concurrent assignments cannot interleave
            // the unhook and rehook steps. Detaching Click from the old button first keeps a
            // replaced button from still calling Button1_Click and keeps the handler from being
            // attached twice.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            { 
                if (_Button1 != null)
                    _Button1.Click -= Button1_Click;
                _Button1 = value;
                if (_Button1 != null)
                    _Button1.Click += Button1_Click;
            }
        }

        internal virtual System.Windows.Forms.Button Button2
        {
            get { return _Button2; }
            // Same swap rule as Button1, wired to Button2_Click.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            { 
                if (_Button2 != null)
                    _Button2.Click -= Button2_Click;
                _Button2 = value;
                if (_Button2 != null)
                    _Button2.Click += Button2_Click;
            }
        }

        /// <summary>
        /// Runs once from the constructor. Assigning through the Button1 and Button2 properties
        /// rather than the fields is what attaches the Click handlers. Layout is suspended so the
        /// position and size settings are applied together at ResumeLayout.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            Button1 = new System.Windows.Forms.Button();
            Button2 = new System.Windows.Forms.Button();
            SuspendLayout();
            Button1.Location = new Point(44, 20);
            Button1.Name = "Button1";
            Button1.Size = new Size(212, 40);
            Button1.TabIndex = 0;
            Button1.Text = "Start";
            Button2.Location = new Point(44, 80);
            Button2.Name = "Button2";
            Button2.Size = new Size(212, 40);
            Button2.TabIndex = 1;
            Button2.Text = "Stop";
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(292, 273);
            Controls.Add(Button2);
            Controls.Add(Button1);
            Name = "Form1";
            Text = "Form1";
            ResumeLayout(false);
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            e3.e3Application e3App;
            e3App = new e3.e3ApplicationClass();

            e3.e3Job currentProject = (e3.e3Job)e3App.CreateJobObject();
            // A job id of 0 is treated as no open project; any other id means a project is loaded
            // and its name can be shown.
            if (currentProject.GetId() != 0)
            {
                // Es ist bereits ein Projekt geoeffnet / E3 ist aktiv.
                Microsoft.VisualBasic.Interaction.MsgBox((currentProject.GetName() + " ist aktuell geöffnet"), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
            }
            else
            {
                // Es wurde kein Projekt geoeffnet / E3 ist nicht aktiv.
                Microsoft.VisualBasic.Interaction.MsgBox("Es ist noch kein Projekt geöffnet", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);

                // Neues Projekt anlegen
                currentProject.New("Demo");
                Microsoft.VisualBasic.Interaction.MsgBox((currentProject.GetName() + " wurde neu erzeugt"), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
            }

            // E3.series-Referenzen in der gewuenschten Reihenfolge loeschen um Zugriffsfehler (siehe 6.7 E3.series-Hilfe) zu verhindern.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(currentProject);
            // The job is released first and the application last, in the order the comment above
            // asks for; the form keeps no other reference to either object.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(e3App);
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            e3.e3Application e3App;
            try
            {
                // GetObject with a null path only attaches to an already running instance. It
                // throws when none is found, which ends the handler before any new application
                // object is created.
                e3App = (e3.e3Application)Microsoft.VisualBasic.Interaction.GetObject(null, "CT.Application");
            }
            catch (Exception)
            {
                // Es wurde kein E³ gefunden -> Fehlermeldung
                Microsoft.VisualBasic.Interaction.MsgBox("Es ist kein E³ aktiv", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                return;
            }

            // The probe reference is dropped at once; the job lookup and the Quit call go through
            // a freshly created application object instead.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(e3App);
            e3App = new e3.e3ApplicationClass();
            e3.e3Job currentProject = (e3.e3Job)e3App.CreateJobObject();
            if (currentProject.GetId() == 0)
            {
                // E³ ohne geoeffnetes Projekt aktiv / Projekt ist nicht aktiv -> E³ Anwendung durch Quit Befehl schliessen.
                Microsoft.VisualBasic.Interaction.MsgBox("E³ ist ohne aktuelles Projekt aktiv und wird angehalten", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                // Quit is called only in this branch; the open-project branch calls Close on the
                // job instead.
                e3App.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(currentProject);
            }
            else
            {
                // E³ Projekt ist bereits geoeffnet -> Projekt durch Close Befehl schliessen.
                Microsoft.VisualBasic.Interaction.MsgBox((currentProject.GetName() + " ist geöffnet und wird geschlossen"), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                // Close acts on the job, so the project is closed while the application object
                // stays in use until its release at the end.
                currentProject.Close();

                // e3.CurrentProject freischalten
                System.Runtime.InteropServices.Marshal.ReleaseComObject(currentProject);

                Microsoft.VisualBasic.Interaction.MsgBox("... bevor jetzt E³ selbst geschlossen wird", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
            }

            // E3 Referenzen in der gewuenschten Reihenfolge loeschen um Zugriffsfehler zu verhindern.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(e3App);
        }
    }
}
