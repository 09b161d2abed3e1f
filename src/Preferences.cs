using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PatientMonitor
{
    // These are preferences that are loaded and saved every time the application is started.
    // They pertain to the appearance of the application and configuration of the input source(s).
    public class Preferences
    {
        /// <summary>
        /// The arrays below hold graph data for exactly two views, View1 and View2. The loader and
        /// saver are written for that fixed shape.
        /// </summary>
        public const int Views = 2;     // Number of available views: do not change this value!!!
        /// <summary>
        /// LoadSettings overwrites this start value only when the file has a "view=" line.
        /// </summary>
        public int currentView = 2;     // Current View (loaded every time)
        private Color cBackgroundColor;     // Background Color (loaded every time)
        private Color cButtonBackColor;     // Button Background Color (loaded every time)
        private bool bSounds;   // Status of sounds (loaded every time)
        public bool SimulateData;   // Data simulation option (loaded every time)
        public PulseSource PulseSourceCode;     // Pulse Source setting (loaded every time)
        public GraphInput[] View1GraphInput = new GraphInput[1]; // Graphs that exist in View 1 (loaded every time)
        public GraphInput[] View2GraphInput = new GraphInput[4]; // Graphs that exist in View 2 (loaded every time)
        public string[] View1GraphInputName = new string[1]; // Friendly Names of the graphs that exist in View 1 (loaded every time)
        public string[] View2GraphInputName = new string[4]; // Friendly Names of the graphs that exist in View 2 (loaded every time)
        public PatientInformation Description = new PatientInformation(); // Description of the Patient (loaded every time)

        // Constructor: creates a blank configuration file if it doesn't exist, and sets the default
        // colors.
        public Preferences()
        {
            if (!File.Exists("PatientMonitorConfiguration.ini"))
            {
                try
                {
                    // Create returns an open stream. Closing it at once frees the file so
                    // StreamReader and StreamWriter can open it later.
                    File.Create("PatientMonitorConfiguration.ini").Close();
                }
                catch
                {
                    MessageBox.Show("Configuration file cannot be created! Configuration will not be saved!");
                }
            }
            cBackgroundColor = Color.Black;
            cButtonBackColor = Color.LightSalmon;
        }

        // Loads all settings from the configuration file into the program, sets the configuration
        public void LoadSettings()
        {
            // It makes more sense to read all the data into the program first and then actually apply it all.
            StreamReader iniFile = new StreamReader("PatientMonitorConfiguration.ini");
            string line;
            // iView counts the "--> New view:" markers seen so far, and iGraph is reset to -1 at
            // each one. That way the first "--> New graph:" after a marker becomes index 0 of that
            // view.
            int iView = 0, iGraph = -1;
            
            while ((line = iniFile.ReadLine()) != null)
            {
                if (!line.StartsWith("#"))     // Lines starting with "#" are comments in the ini file
                {
                    if (line.StartsWith("--> New view: "))
                    {
                        iView++;
                        iGraph = -1;
                    }
                    if (line.StartsWith("--> New graph: "))
                    {
                        iGraph++;
                        // Remove(0, 15) drops exactly the 15 characters of "--> New graph: ", so
                        // changing that marker text means changing this count as well.
                        string input = line.Remove(0, 15).Trim();   // "--> New graph: "
                        // View 1 keeps a single graph name, so only the first graph line under the
                        // first view marker is stored. Any later graph lines there are dropped.
                        if ((iView == 1) && (iGraph == 0))
                        {
                            View1GraphInputName[iGraph] = input;
                        }
                        // Only four names fit in View 2. Graph lines beyond the fourth, and lines
                        // under a third or later view marker, are read but not stored.
                        if ((iView == 2) && (iGraph >= 0) && (iGraph < 4))
                        {
                            View2GraphInputName[iGraph] = input;
                        }
                    }
                    // A line splits into a key and the value after its first '='. Lines without
                    // '=', such as the view and graph marker lines, are skipped.
                    string[] words = line.Split(new char[] { '=' }, 2);
                    if (words.Length == 2)
                    {
                        if (words[0].Trim().ToLower() == "view")
                        {
                            // Convert.ToInt32 throws on text that is not a number. That exception
                            // is not caught here, so the rest of the file is left unread and the
                            // reader stays open. The same holds for the colours and the age.
                            currentView = Convert.ToInt32(words[1]);
                        }
                        if (words[0].Trim().ToLower() == "backgroundcolor")
                        {
                            // Colours are stored as the signed 32-bit ARGB value from ToArgb, so
                            // negative numbers in the file are normal. For example, opaque black
                            // is -16777216.
                            cBackgroundColor = Color.FromArgb(Convert.ToInt32(words[1]));
                        }
                        if (words[0].Trim().ToLower() == "buttonbackcolor")
                        {
                            cButtonBackColor = Color.FromArgb(Convert.ToInt32(words[1]));
                        }
                        if (words[0].Trim().ToLower() == "sounds")
                        {
                            // bool.ToString writes "True" or "False" when saving. Lowercasing the
                            // value here matches "true", "1" is also accepted, and anything else
                            // reads as false.
                            if ((words[1].Trim() == "1") || (words[1].Trim().ToLower() == "true"))
                            {
                                bSounds = true;
                            }
                            else
                            {
                                bSounds = false;
                            }
                        }
                        if (words[0].Trim().ToLower() == "simulate")
                        {
                            if ((words[1].Trim() == "1") || (words[1].Trim().ToLower() == "true"))
                            {
                                SimulateData = true;
                            }
                            else
                            {
                                SimulateData = false;
                            }
                        }
                        if (words[0].Trim().ToLower() == "pulsesource")
                        {
                            // Only "ekg" and "pleth" are recognised, in any letter case. Any other
                            // value leaves PulseSourceCode as it was, which is EKG for a new
                            // object.
                            if (words[1].Trim().ToLower() == "ekg")
                            {
                                PulseSourceCode = PulseSource.EKG;
                            }
                            if (words[1].Trim().ToLower() == "pleth")
                            {
                                PulseSourceCode = PulseSource.Pleth;
                            }
                        }
                        if (words[0].Trim().ToLower() == "patientbed")
                        {
                            Description.Bed = words[1].Trim();
                        }
                        if (words[0].Trim().ToLower() == "patientname")
                        {
                            Description.Name = words[1].Trim();
                        }
                        if (words[0].Trim().ToLower() == "patientage")
                        {
                            Description.Age = Convert.ToInt32(words[1]);
                        }
                        if (words[0].Trim().ToLower() == "patientdiagnosis")
                        {
                            Description.Diagnosis = words[1].Trim();
                        }
                        if (words[0].Trim().ToLower() == "patientnotes")
                        {
                            // Notes are saved on one line with each newline turned into ';'. This
                            // turns them back, so any ';' the user typed in the notes also comes
                            // back as a line break.
                            Description.Notes = words[1].Replace(';', '\n');
                        }
                    }
                }
            }
            iniFile.Close();
        }

        // Saves the current settings into the configuration file.
        public void SaveSettings()
        {
            FileInfo iniFile = new FileInfo("PatientMonitorConfiguration.ini");
            if (!iniFile.Exists)
            {
                // The file is created if it does not exist yet, but this call is outside the try.
                // A failure here is not turned into the message below.
                File.Create("PatientMonitorConfiguration.ini").Close();
            }
            try
            {
                StreamWriter iniWriteFile = new StreamWriter("PatientMonitorConfiguration.ini");
                // Each save rewrites the whole file and does not keep "#" comment lines. The order
                // here is the layout that LoadSettings expects: the graph lines come after their
                // view marker.
                iniWriteFile.WriteLine("view=" + currentView.ToString());
                iniWriteFile.WriteLine("backgroundcolor=" + cBackgroundColor.ToArgb().ToString());
                iniWriteFile.WriteLine("buttonbackcolor=" + cButtonBackColor.ToArgb().ToString());
                iniWriteFile.WriteLine("sounds=" + bSounds.ToString());
                iniWriteFile.WriteLine("simulate=" + SimulateData.ToString());
                iniWriteFile.WriteLine("pulsesource=" + PulseSourceCode.ToString());
                iniWriteFile.WriteLine("--> New view: 1");
                // This reads the input and channel of every graph slot. A slot that was never
                // assigned has a null input, and that throws here. The catch below then reports
                // that the save failed, and the file may be left partly written.
                iniWriteFile.WriteLine("--> New graph: " + View1GraphInput[0].input.GetDataChannelName(View1GraphInput[0].channel));
                iniWriteFile.WriteLine("--> New view: 2");
                iniWriteFile.WriteLine("--> New graph: " + View2GraphInput[0].input.GetDataChannelName(View2GraphInput[0].channel));
                iniWriteFile.WriteLine("--> New graph: " + View2GraphInput[1].input.GetDataChannelName(View2GraphInput[1].channel));
                iniWriteFile.WriteLine("--> New graph: " + View2GraphInput[2].input.GetDataChannelName(View2GraphInput[2].channel));
                iniWriteFile.WriteLine("--> New graph: " + View2GraphInput[3].input.GetDataChannelName(View2GraphInput[3].channel));
                iniWriteFile.WriteLine("patientbed=" + Description.Bed);
                iniWriteFile.WriteLine("patientname=" + Description.Name);
                iniWriteFile.WriteLine("patientage=" + Description.Age.ToString());
                iniWriteFile.WriteLine("patientdiagnosis=" + Description.Diagnosis);
                // The file is line-based, so a newline inside the notes would break the record. It
                // is stored as ';' and undone when loading. Notes never entered are saved empty.
                iniWriteFile.WriteLine("patientnotes=" + (Description.Notes ?? "").Replace('\n', ';'));
                iniWriteFile.Close();
            }
            catch
            {
                MessageBox.Show("Configuration could not be saved!");
            }
        }

        // Background Color Property
        public Color BackgroundColor
        {
            get { return cBackgroundColor; }
            set { cBackgroundColor = value; }
        }

        // Button Background Color Property
        public Color ButtonBackColor
        {
            get { return cButtonBackColor; }
            set { cButtonBackColor = value; }
        }

        // Sounds Property
        public bool Sounds
        {
            get { return bSounds; }
            set { bSounds = value; }
        }
    }

    // This is a complete Graph Input structure- it holds the relevant input and channel of a graph.
    public struct GraphInput
    {
        public Input input;
        public int channel;
    }

    // This is an enumeration showing the two different pulse sources- EKG (Electrocardiogram) and Pleth (Plethysmogram)
    public enum PulseSource
    {
        EKG, Pleth
    }

    // This is a returned value for the GraphSettingsDialog- it holds both the graph selected, and the options selected
    public struct GraphSettingsDialogReturn
    {
        public string GraphSelected;    // Graph that was selected in the list box
        public GraphViewProperties GraphProperties; // Properties selected by the user
    }

    // This is a struct that holds the description of a Patient
    public struct PatientInformation
    {
        public string Bed, Name, Diagnosis, Notes;
        public int Age;
    }
}
