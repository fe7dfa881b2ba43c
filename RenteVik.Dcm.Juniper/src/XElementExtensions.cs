/*
 * Helpers that bridge LINQ to XML and XmlSerializer and reshape elements: appending a child,
 * moving contents and attributes into another element, serializing an object to a detached
 * XElement and back, and rebuilding a tree without namespaces.
 */
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;

namespace RenteVik.Dcm.Juniper
{
    static class XElementExtensions
    {
        public static XElement CreateChild(this XElement parent, string elementName)
        {
            XElement child = new XElement(elementName);
            parent.Add(child);
            return child;
        }

        /// <summary>
        /// It moves all the contents (child elements and text nodes) of this element into the given target element.
        /// </summary>
        /// <param name="target">It is the target element that this element will moved into.</param>
        public static void MoveContentsTo(this XElement element, XElement target)
        {
            // ToList takes a snapshot first, because removing nodes while enumerating the live
            // sequence would break the loop; the source element stays in its tree and keeps only
            // its namespace declarations.
            foreach (var child in element.Nodes().ToList())
            {
                child.Remove();
                target.Add(child);
            }
            foreach (var attr in element.Attributes().ToList())
            {
                if (!attr.IsNamespaceDeclaration)
                {
                    attr.Remove();
                    target.Add(attr);
                }
            }
        }

        public static XElement SerializeAsXElement(this XmlSerializer xs, object o)
        {
            XDocument doc = new XDocument();
            // Disposing the writer flushes it, so Root is complete only after the using block
            // ends.
            using (var xw = doc.CreateWriter())
                xs.Serialize(xw, o);
            XElement xe = doc.Root;
            // Detaching Root gives the caller an element with no parent document.
            xe.Remove();
            return xe;
        }

        public static object DeserializeXElement(this XmlSerializer xs, XElement elt)
        {
            XDocument doc = new XDocument(new XDeclaration("1.0", "UTF-16", "yes"), elt);
            using (var rd = doc.CreateReader())
                return xs.Deserialize(rd);
        }

        /// <summary>
        /// Builds a new tree rather than editing this one: element and attribute names keep only
        /// their local part, namespace declarations are dropped, and other nodes such as text are
        /// copied, e.g. &lt;a:x xmlns:a="u" a:id="1"&gt;t&lt;/a:x&gt; becomes &lt;x
        /// id="1"&gt;t&lt;/x&gt;.
        /// </summary>
        public static XElement RemoveAllNamespaces(this XElement xml)
        {
            XElement element = new XElement(xml.Name.LocalName);
            foreach (XAttribute attribute in xml.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                    continue;

                XAttribute newAttribute = new XAttribute(attribute.Name.LocalName, attribute.Value);
                element.Add(newAttribute);
            }

            foreach (XNode node in xml.Nodes())
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    element.Add(XElementExtensions.RemoveAllNamespaces((XElement)node));
                    continue;
                }

                element.Add(node);
            }

            return element;
        }
    }
}
