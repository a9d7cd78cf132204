using System.Xml;

/// <summary>
/// Static helper class for extracting fields from an XML node.
/// For example, parsing {id:5, name:"helmet"}, can call:
/// int id = XMLHelper.extractFirstValue(node, "id");
/// string name = XMLHelper.extractFirstValue(node, "name");
/// </summary>
public static class XMLHelper {

    public static XmlNodeList extractNodes(XmlNode node, string tag) {
        // tag is an XPath expression evaluated relative to node.
        return node.SelectNodes(tag);
    }

    public static XmlNode extractFirstNode(XmlNode node, string tag) {
        // Only direct children are searched, and the first exact name match wins.
        foreach (XmlNode childNode in node.ChildNodes) {
            if (childNode.Name == tag)
                return childNode;
        }
        return null;
    }

    public static string extractFirstValue(XmlNode node, string tag) {
        XmlNode first = extractFirstNode(node, tag);
        // A missing child gives the empty string, as does an empty element.
        return first == null ? string.Empty : first.InnerText;
    }
}
