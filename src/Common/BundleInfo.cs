/*
 * Reads BootstrapperApplicationData.xml from the folder of the running assembly and deserializes
 * it into package records, one per WixPackageProperties element, filled from that element's
 * attributes.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace InstallerUI.Common
{
    public class PackageInfo
    {
        [XmlAttribute("Package")]
        public string Id { get; set; }
        [XmlAttribute("DisplayName")]
        public string DisplayName { get; set; }
        [XmlAttribute("Description")]
        public string Description { get; set; }
        [XmlAttribute("InstalledSize")]
        public long InstalledSize { get; set; }
    }

    [XmlRoot("BootstrapperApplicationData", IsNullable = false, Namespace = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData")]
    public class BundleInfo
    {
        [XmlElement("WixPackageProperties")]
        public Collection<PackageInfo> Packages { get; set; } = new Collection<PackageInfo>();
    }

    public static class BundleInfoLoader
    {
        private static readonly string bootstrapperApplicationData = "BootstrapperApplicationData.xml";
        public static BundleInfo Load()
        {
            string fileName = Assembly.GetExecutingAssembly().Location;
            string directory = Path.GetDirectoryName(fileName);
            string infoFilePath = Path.Combine(directory, bootstrapperApplicationData);
            XmlSerializer serializer = new XmlSerializer(typeof(BundleInfo));
            BundleInfo bundleInfo;
            // Load does not catch anything. A missing file throws FileNotFoundException. A root
            // element outside the declared namespace, or an InstalledSize that is not a whole
            // number, makes Deserialize throw InvalidOperationException.
            using (var fs = new FileStream(infoFilePath, FileMode.Open))
            {
                XmlReader reader = XmlReader.Create(fs);
                bundleInfo = (BundleInfo)serializer.Deserialize(reader);
            }

            return bundleInfo;
        }
    }
}
