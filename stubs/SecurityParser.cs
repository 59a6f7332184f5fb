// Stand-in for Mono's Mono.Xml.SecurityParser, which Unity ships: it turns XML text into a
// System.Security.SecurityElement tree. The parsing goes through System.Xml because
// SecurityElement.FromString returns null on .NET 10.
using System.Security;
using System.Text;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement m_Root;

        public void LoadXml(string xml)
        {
            var settings = new XmlReaderSettings
            {
                IgnoreComments = true,
                IgnoreProcessingInstructions = true,
                DtdProcessing = DtdProcessing.Ignore
            };
            var document = new XmlDocument();
            using (var reader = XmlReader.Create(new System.IO.StringReader(xml), settings))
            {
                document.Load(reader);
            }
            m_Root = Convert(document.DocumentElement);
        }

        public SecurityElement ToXml() => m_Root;

        private static SecurityElement Convert(XmlElement element)
        {
            var result = new SecurityElement(element.Name);
            foreach (XmlAttribute attribute in element.Attributes)
            {
                result.AddAttribute(attribute.Name, SecurityElement.Escape(attribute.Value));
            }
            var text = new StringBuilder();
            bool hasChildElements = false;
            foreach (XmlNode child in element.ChildNodes)
            {
                XmlElement childElement = child as XmlElement;
                if (childElement != null)
                {
                    hasChildElements = true;
                    result.AddChild(Convert(childElement));
                }
                else if (child.NodeType == XmlNodeType.Text || child.NodeType == XmlNodeType.CDATA
                    || child.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    text.Append(child.Value);
                }
            }
            if (!hasChildElements && text.Length > 0)
            {
                result.Text = SecurityElement.Escape(text.ToString());
            }
            return result;
        }
    }
}
