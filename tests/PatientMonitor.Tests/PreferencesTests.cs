/*
 * Round-trips the preferences through PatientMonitorConfiguration.ini in an empty working
 * directory. One Preferences object saves the view, colours, flags, pulse source, graph slots and
 * patient details, and a fresh one loads them. The loaded values must match, with each graph slot
 * read back as its channel's name.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PatientMonitor.Tests
{
    public class PreferencesTests : WorkingDirectory
    {
        [Fact]
        public void SaveSettingsWritesWhatLoadSettingsReadsBack()
        {
            EKG ekg = new EKG();
            Manometer manometer = new Manometer();
            Preferences saved = new Preferences();
            saved.currentView = 1;
            saved.BackgroundColor = Color.DarkBlue;
            saved.ButtonBackColor = Color.Orange;
            saved.Sounds = true;
            saved.SimulateData = true;
            saved.PulseSourceCode = PulseSource.Pleth;
            saved.View1GraphInput[0] = new GraphInput { input = manometer, channel = (int)ManometerChannel.Diastolic };
            for (int i = 0; i < 4; i++)
            {
                // Slots alternate between the EKG and the manometer, with channel i / 2, giving
                // EKG, Systolic Pressure, Pulse and Diastolic Pressure.
                saved.View2GraphInput[i] = new GraphInput { input = i % 2 == 0 ? (Input)ekg : manometer, channel = i / 2 };
            }
            // An equals sign and a line break in the notes must survive the file.
            saved.Description = new PatientInformation { Bed = "7", Name = "Ann Lee", Age = 54, Diagnosis = "Sepsis", Notes = "BP=120/80\nsecond line" };
            saved.SaveSettings();

            Preferences loaded = new Preferences();
            loaded.LoadSettings();

            Assert.Equal(1, loaded.currentView);
            Assert.Equal(Color.DarkBlue.ToArgb(), loaded.BackgroundColor.ToArgb());
            Assert.Equal(Color.Orange.ToArgb(), loaded.ButtonBackColor.ToArgb());
            Assert.True(loaded.Sounds && loaded.SimulateData);
            Assert.Equal(PulseSource.Pleth, loaded.PulseSourceCode);
            Assert.Equal(new[] { "Diastolic Pressure" }, loaded.View1GraphInputName);
            Assert.Equal(new[] { "EKG", "Systolic Pressure", "Pulse", "Diastolic Pressure" }, loaded.View2GraphInputName);
            Assert.Equal(saved.Description, loaded.Description);

            // Notes never entered are saved empty, and the save reaches the end of the file.
            saved.Description.Notes = null;
            // This save opens a dialog, which is closed at once so the save can go on to the end.
            WhileOpen<Form>(saved.SaveSettings, box => box.Close());
            // The null notes are written as an empty value on the last line.
            Assert.Equal("patientnotes=", File.ReadAllLines("PatientMonitorConfiguration.ini").Last());
        }
    }
}
