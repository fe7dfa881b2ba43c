/*
 * Holds per-parameter settings that JRpcProxy reads when it builds a request: the element or
 * attribute name, whether a null argument may be left out, and which JRpcBinder type serializes
 * the argument.
 */
using System;
using System.Reflection;

namespace RenteVik.Dcm.Juniper.Protocol
{
    /// <summary>
    /// Specifies serialization properties of rpc method argument. Action is
    /// suppose to be attributed on method parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter,AllowMultiple=false)]
    public class JRpcArgumentAttribute : Attribute
    {
        #region Properties


        public string Name { get; set; }
        public bool Optional { get; set; }
        public Type Binder { get; set; }

        #endregion



        #region Ctors

        /// <summary>
        /// A null name makes the proxy fall back to the parameter's own name, and arguments stay
        /// required unless Optional is set.
        /// </summary>
        public JRpcArgumentAttribute(string name)
        {
            Name = name;
            Optional = false;
        }

        public JRpcArgumentAttribute()
            : this(null)
        {
        }
        #endregion


        #region Static helper methos

        
        /// <summary>
        /// Returns null when the parameter has no such attribute, and callers then use all
        /// defaults.
        /// </summary>
        static internal JRpcArgumentAttribute GetAttribute(ParameterInfo member)
        {
            return (JRpcArgumentAttribute)Attribute.GetCustomAttribute(member, typeof(JRpcArgumentAttribute));
        }

        #endregion
    }
}
