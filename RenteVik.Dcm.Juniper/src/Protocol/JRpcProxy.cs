/*
 * Base class for typed proxies whose methods describe remote calls. Invoke takes a method's
 * metadata and arguments, builds an <rpc> element through the argument binders, sends it over the
 * shared JRpcConnection and turns the reply into the method's return type. JRpcArgumentAttribute
 * controls each argument, and JRpcMethodAttribute chooses one-way sending, the id check, the reply
 * element and the result binder. Server <error> elements become JuniperException before any result
 * is deserialized, and the virtual steps let subclasses change how requests are built, sent or
 * read.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using RenteVik.Dcm.Juniper.Connection;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace RenteVik.Dcm.Juniper.Protocol
{
    public abstract class JRpcProxy
    {
        #region Properties

        protected JRpcConnection Connection { get; private set; }

        #endregion

        #region Ctor

        protected JRpcProxy(JRpcConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");
            this.Connection = connection;
        }

        #endregion

        #region Invoking 
        /// <summary>
        /// Accepts MethodBase so a reflection handle can be passed straight in; constructors and
        /// other members that are not a MethodInfo are rejected.
        /// </summary>
        protected object Invoke(MethodBase method, params object[] arguments)
        {
            MethodInfo methodInfo = method as MethodInfo;
            if (methodInfo == null) throw new ArgumentException("Expected MethodInfo");


            return Invoke(methodInfo, arguments);
        }

        private object Invoke(MethodInfo method, params object[] arguments)
        {
            JRpcRequest rpcRequest = CreateRequest(method, arguments);

            // Request and reply XML go to Debug output, which only appears in builds with DEBUG
            // defined.
            Log(rpcRequest.Rpc);

            JRpcResponse rpcResponse = ExecuteRequest(rpcRequest);

            // One-way calls have no response to log.
            if(rpcResponse != null) Log(rpcResponse.RpcReply);

            return ProcessResponse(method, rpcResponse);
        }

        void Log(XElement element)
        {
            if (element != null) System.Diagnostics.Debug.WriteLine(element.ToString());

        }

        protected virtual JRpcRequest CreateRequest(MethodInfo method, object[] arguments)
        {
            if (method == null) throw new ArgumentNullException("method");
            
            // A null argument array counts as empty, so it only succeeds for parameterless
            // methods.
            if (arguments == null) arguments = new object[0];

            JRpcRequest request = new JRpcRequest();
            JRpcMethodAttribute attr = JRpcMethodAttribute.GetAttribute(method);

            // For example, [JRpcMethod("get-software-information")] on a method with no parameters
            // sends <rpc><get-software-information/></rpc>.
            string rpcMethodName = (attr != null && attr.Name != null) ? attr.Name : method.Name;

            //create command element
            var xMethod = request.Rpc.CreateChild(rpcMethodName);

            var parameters = method.GetParameters();
            // Arguments are matched to parameters by position, so the counts must be equal.
            if (parameters.Length != arguments.Length)
                throw new ApplicationException("Insufficient parameters");

            for(int i=0;i<parameters.Length;i++)
            {
                ParameterInfo parameter = parameters[i];
                object value = arguments[i];
                SerializeArgument(parameter, xMethod, value);
            }


            // Without the attribute, a request waits for a reply and carries a checked request id.
            request.OneWay = (attr != null && attr.OneWay);
            request.SkipUIDCheck = (attr != null && attr.SkipRequestUIDCheck);

            return request;
        }

        protected virtual JRpcResponse ExecuteRequest(JRpcRequest request)
        {
            return Connection.Execute(request);
        }


        /// <summary>
        /// Errors are checked before the JRpcResponse shortcut, so even callers asking for the raw
        /// response get JuniperException when the reply holds an &lt;error&gt;.
        /// </summary>
        protected virtual object ProcessResponse(MethodInfo method,JRpcResponse response)
        {
            if(response == null) return null; 

            //detect error 
            HandleError(method, response);           

            if (method.ReturnType == typeof(JRpcResponse))
            {
                return response;
            }


            XElement responseContent = GetResponseContent(method, response);

            //connect with xml serializer
            return DeserializeResult(method, responseContent);

        }
        
        /// <summary>
        /// Looks for &lt;error&gt; directly under rpc-reply first, then inside the element that
        /// GetResponseContent selects.
        /// </summary>
        protected virtual void HandleError(MethodInfo method, JRpcResponse response)
        {
            XElement errorNode = response.RpcReply.Element("error");
            if (errorNode != null)
            {
                throw new JuniperException(response, errorNode);
            }
            else
            {
                var responseContent = GetResponseContent(method, response);
                if(responseContent != null) 
                { 
                    errorNode = responseContent.Element("error"); 
                    if(errorNode != null) 
                    { 
                        throw new JuniperException(response, errorNode); 
                    } 
                }
            }

            
        }

        /// <summary>
        /// With ResponseName set, the first child of that name is used, or null if there is none.
        /// Otherwise warnings are ignored and the first remaining child is taken, so
        /// &lt;warning/&gt;&lt;commit-results/&gt; yields commit-results. More than one candidate
        /// throws unless the method returns void or JRpcResponse.
        /// </summary>
        protected XElement GetResponseContent(MethodInfo method, JRpcResponse response)
        {
            JRpcMethodAttribute attr = JRpcMethodAttribute.GetAttribute(method);
            string responseTag = (attr != null && attr.ResponseName != null )? attr.ResponseName : null;

            //connect with xml serializer
            XElement responseContent;
            if (responseTag != null)
            {
                responseContent = response.RpcReply.Element(responseTag);
            }
            else
            {
                var results = response.RpcReply.Elements().Where(e => e.Name.LocalName != "warning");
                if(method.ReturnType != typeof(void) && method.ReturnType != typeof(JRpcResponse) && results.Count() > 1) throw new ApplicationException("Expected single result element.");
                responseContent = results.FirstOrDefault();
            }
            return responseContent;
        }
        #endregion

        #region Argument serialization & deserialization


        /// <summary>
        /// The attribute's name wins over the parameter name. A null value is left out entirely
        /// when Optional is set and otherwise fails before anything is sent. Binders receive the
        /// declared parameter type, not the runtime type of the value.
        /// </summary>
        void SerializeArgument(ParameterInfo parameter, XElement xMethod, object value)
        {
            JRpcArgumentAttribute attr = JRpcArgumentAttribute.GetAttribute(parameter);
            string argumentName = (attr != null) ? attr.Name : null;
            if (argumentName == null)
            {
                argumentName = parameter.Name;
            }

            bool isOptional = (attr != null)? attr.Optional:false;

            if (value == null)
            {
                if (!isOptional) throw new ApplicationException(String.Format("Missing required argument '{0}'.", parameter.Name));
            }
            else
            {
                JRpcBinder argumentBinder = GetBinder((attr!=null)? attr.Binder:null);

                //how to cal serializer
                argumentBinder.SerializeArgument(xMethod, argumentName, parameter.ParameterType, value);
            }


        }

        object DeserializeResult(MethodInfo method, XElement responseContent)
        {
            //void return
            if (method.ReturnType == typeof(void)) return null;

            // FlagTagsBinder and AttributeBinder throw from DeserializeResult, so they cannot
            // serve as ResponseBinder.
            JRpcMethodAttribute attr = JRpcMethodAttribute.GetAttribute(method);

            JRpcBinder resultBinder = GetBinder((attr != null) ? attr.ResponseBinder : null);

            // responseContent may be null when no element was selected; it is passed on unchanged.
            return resultBinder.DeserializeResult(responseContent, method.ReturnType);
        }

        /// <summary>
        /// A null type yields the shared XmlSerializerBinder; any other type is created anew on
        /// each call and must derive from JRpcBinder.
        /// </summary>
        JRpcBinder GetBinder(Type binderType)
        {
            if (binderType == null) return XmlSerializerBinder.Instance;

            JRpcBinder binder = Activator.CreateInstance(binderType) as JRpcBinder;
            if (binder == null) throw new ApplicationException(
                string.Format("Unable to create JRpcBinder of type {0}.", binderType.Name));

            return binder;

        }

        #endregion

        
    }
}
