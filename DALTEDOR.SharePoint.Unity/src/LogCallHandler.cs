/*
 * Logs the entry and exit of each intercepted call, then hands the call on down the interception
 * pipeline and returns its result unchanged.
 */
using Microsoft.Practices.Unity.InterceptionExtension;
using DALTEDOR.Logging;
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Класс, логирующий вызовы
	/// </summary>
	public class LogCallHandler : ICallHandler
	{
		public IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext)
		{
			Logger logger = new Logger();
			logger.ApplicationName = input.MethodBase.DeclaringType.Assembly.FullName;

			// Pairs each argument with its name, e.g. (id, title) gives ["id:", 5, "title:", "x"].
			List<object> arguments = new List<object>();
			for (int i = 0; i < input.Arguments.Count; i++)
			{
				arguments.Add(input.Arguments.ParameterName(i) + ":");
				arguments.Add(input.Arguments[i]);
			}

			string entry = string.Format("{0}.{1}()",
				input.MethodBase.DeclaringType.Name,
				input.MethodBase.Name);



			logger.Info("Entering " + entry, arguments.ToArray(), input.MethodBase.Name);
			var result = getNext()(input, getNext);
			// The return value is not included in the leaving entry.
			logger.Info("Leaving " + entry, arguments.ToArray(), input.MethodBase.Name);

			return result;
		}

		public int Order { get; set; }
	}
}
