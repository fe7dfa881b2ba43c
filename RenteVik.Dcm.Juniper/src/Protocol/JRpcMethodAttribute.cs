using System;
using System.Reflection;

namespace RenteVik.Dcm.Juniper.Protocol
{
     /// <summary>
    /// Specifies serialization properties of rpc method. Attribute is
    /// suppose to be attributed on method itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class JRpcMethodAttribute : Attribute
    {
        #region Properties

        /// <summary>
        /// Gets or sets rpc method name. If specified value is null -- method name is used
        /// as rpc name.
        /// </summary>
        public string Name {get;set;}

        public string ResponseName { get; set; }


        public Type ResponseBinder {get;set;}

        public bool OneWay { get; set; }
        public bool SkipRequestUIDCheck { get; set; }
        #endregion

        #region Ctors

        public JRpcMethodAttribute(string name)
        {
            Name = name;
        }

        public JRpcMethodAttribute()
        {
            this.Name = null;
        }

        #endregion

        #region Static helpers

        static internal JRpcMethodAttribute GetAttribute(MemberInfo member)
        {
            return (JRpcMethodAttribute)Attribute.GetCustomAttribute(member, typeof(JRpcMethodAttribute));
        }

        #endregion
    }
}
