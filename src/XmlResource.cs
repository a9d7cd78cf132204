using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads the XML data files of Resources and their number attributes.
/// </summary>
public static class XmlResource
{
    /// <summary>
    /// The root element of the file, null (with an error) when Resources has no such file.
    /// </summary>
    public static XmlElement Load(string path)
    {
        TextAsset txtAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (txtAsset == null)
        {
            Debug.LogError("No " + path + " in Resources/ folder !");
            return null;
        }
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(txtAsset.text);
        return xmlDoc.DocumentElement;
    }

    /// <summary>
    /// The integer attribute, 0 when it is missing.
    /// </summary>
    public static int Int(XmlNode node, string name)
    {
        XmlNode attribute = node.Attributes.GetNamedItem(name);
        return attribute == null ? 0 : int.Parse(attribute.Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The number attribute, 0 when it is missing.
    /// </summary>
    public static float Float(XmlNode node, string name)
    {
        XmlNode attribute = node.Attributes.GetNamedItem(name);
        return attribute == null ? 0f : float.Parse(attribute.Value, CultureInfo.InvariantCulture);
    }
}
