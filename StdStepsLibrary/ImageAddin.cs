using Keysight.STF.Type;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;

namespace StdStepsLibrary
{
    /// <summary>
    /// Add-in that shows a picture from a path relative to the folder above the executing assembly,
    /// stretched to fill the control.
    /// </summary>
    public class ImageAddin : ConfigsAddin
    {
       string m_location;
       PictureBox m_PictureBox;     // the actual PictureBox object - use to change image graphic

        [XmlAttribute("location")]
        public string Location
        {
            get { return m_location; }
            set { m_location = value; }
        }

        public ImageAddin()
        {
            m_PictureBox = new PictureBox();
            m_PictureBox.Dock = DockStyle.Fill;
            m_PictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public override object GetAddinControl()
        {
            return m_PictureBox;
        }

        public override void DisplayAddin(params object[] values)
        {
            string app_location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DirectoryInfo dinfo = new DirectoryInfo(app_location);
            // Location is joined to the parent of the assembly folder; a missing file or an
            // assembly at a drive root throws. The previous image is disposed once replaced.
            Image previous = m_PictureBox.Image;
            m_PictureBox.Image = Image.FromFile(dinfo.Parent.FullName + "/" + m_location);
            if (previous != null)
                previous.Dispose();
        }
    }

}
