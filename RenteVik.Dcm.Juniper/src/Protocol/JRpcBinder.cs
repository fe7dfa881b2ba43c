/*
 * Defines how a proxy argument is written into the request XML and how a reply element becomes the
 * return value. Three strategies exist: a shared default based on XmlSerializer, a flag binder
 * that emits empty tags, and an attribute binder. Binders named through
 * JRpcArgumentAttribute.Binder or JRpcMethodAttribute.ResponseBinder are created with Activator
 * and need a public parameterless constructor.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace RenteVik.Dcm.Juniper.Protocol
{
    public abstract class JRpcBinder
    {
        public abstract void SerializeArgument(XElement root, string parameterName, Type bindingType, object value);

        public abstract object DeserializeResult(XElement contents, Type bindingType);
    }

    class XmlSerializerBinder : JRpcBinder
    {
        static private readonly XmlSerializerBinder _singletone = new XmlSerializerBinder();
        #region Properties

        /// <summary>
        /// Gets default instance of binder.
        /// </summary>
        static public XmlSerializerBinder Instance
        {
            get
            {
                return _singletone;
            }
        }
        #endregion

        /// <summary>
        /// Always adds a child named after the parameter. An XElement argument has its contents
        /// moved in directly; any other value goes through an XmlSerializer built for the declared
        /// type, and the serialized contents are moved into the child.
        /// </summary>
        public override void SerializeArgument(XElement root, string parameterName, Type bindingType, object value)
        {
            XElement node = root.CreateChild(parameterName);
            //if type is XElement simply copy all subnodes
            if (bindingType == typeof(XElement))
            {
                ((XElement)value).MoveContentsTo(node);
            }
            else
            {
                XmlSerializer xSerializer = new XmlSerializer(bindingType);
                XElement content = xSerializer.SerializeAsXElement(value);
                content.MoveContentsTo(node);
            }
        }

        public override object DeserializeResult(XElement contents, Type bindingType)
        {
            XmlSerializer xSerializer = new XmlSerializer(bindingType);
            return xSerializer.DeserializeXElement(contents);
        }
    }

    class FlagTagsBinder : JRpcBinder
    {
        /// <summary>
        /// Emits an empty child element as a switch. A defined enum value becomes a tag named after
        /// the member, so Detail.Extensive gives &lt;Extensive/&gt;, and a true bool gives a tag
        /// named after the parameter. Undefined enum values, including combined flags, and false
        /// add nothing, while any other type throws.
        /// </summary>
        public override void SerializeArgument(XElement root, string parameterName, Type bindingType, object value)
        {
            string tagname = null;
            if (bindingType.IsEnum)
            {
                if(Enum.IsDefined(bindingType, value))
                {
                    tagname = Enum.GetName(bindingType, value);
                }
                
            }
            else if (bindingType == typeof(bool))
            {
                if ((bool)value)
                {
                    tagname = parameterName;
                }
            }
            else throw new ApplicationException("FlagTagsBinder is available only for enum arguments.");

            if (tagname != null) root.CreateChild(tagname);
        }

        public override object DeserializeResult(XElement contents, Type bindingType)
        {
            throw new NotSupportedException("FlagTagsBinder does not deserialize results.");
        }
    }

    class AttributeBinder : JRpcBinder
    {
        public override void SerializeArgument(XElement root, string parameterName, Type bindingType, object value)
        {
            // Places the value as an attribute on the rpc method element itself; a second argument
            // mapped to the same name makes Add throw.
            XAttribute attr = new XAttribute(parameterName, value);
            root.Add(attr);
        }

        public override object DeserializeResult(XElement contents, Type bindingType)
        {
            throw new NotSupportedException("AttributeBinder does not deserialize results.");
        }
    }
}
