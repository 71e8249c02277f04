/*
 * Defines the shapes that XmlSerializer reads from the install list: a FileList root holding
 * InstallFile entries, each with Group entries that tie it to an application type and an OS
 * architecture. Properties marked as attributes are read from XML attributes. InstallButton and
 * InstallCheckBox are skipped by the serializer and filled in by the main window when it builds
 * the UI. The Click event lets code outside the UI start a file's install as if its button were
 * pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Controls;
using DalsaLio;
using System.Xml;

namespace DalvaTia
{
    /// <summary>
    /// Used to contain data for a single file install
    /// </summary>
    public class InstallFile
    {
        [XmlAttribute]
        public string ButtonName { get; set; }
        [XmlAttribute]
        public string FileName { get; set; }
        [XmlAttribute]
        public string Uri { get; set; }
        [XmlArrayItem("Group")]
        public List<Group> Groups { get; set; }
        [XmlAttribute]
        public string Params { get; set; }
        [XmlAttribute]
        public string Verb { get; set; }
        [XmlAttribute]
        public bool FontBold { get; set; }
        [XmlAttribute]
        public string FileGroup { get; set; }

        [XmlIgnore]
        public Button InstallButton { get; set; }
        [XmlIgnore]
        public HasInstalledCheckBox InstallCheckBox { get; set; }

        [XmlAttribute]
        public bool OptionalInstall { get; set; }
        [XmlAttribute]
        public bool ShowUncollapsed { get; set; }

        /// <summary>
        /// Raised by ClickButton; the window subscribes to it so Install All can press this file's
        /// button.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Triggers this objects assigned button - simulates a click.
        /// </summary>
        public void ClickButton()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        public InstallFile()
        {
            // FileName starts empty; the window later sets it from the last segment of Uri.
            FileName = "";
            Groups = new List<Group>();
        }

        public override string ToString()
        {
            return string.Format("{0}", FileName);
        }
    }

    /// <summary>
    /// Used to contain Installfile objects to easily parse from the xml file
    /// </summary>
    public class FileList
    {
        [XmlElement("FileList")]
        public List<InstallFile> ListFiles { get; set; }
        public FileList()
        {
            //Blank Constructor required
        }
    }

    public class Group
    {
        [XmlAttribute("Type")]
        public string Type { get; set; }
        [XmlAttribute("SystemArch")]
        public SystemArch SystemArch { get; set; }

        public override string ToString()
        {
            return Type;
        }
    }

    public enum SystemArch
    {
        x86,
        x64
    }
}
