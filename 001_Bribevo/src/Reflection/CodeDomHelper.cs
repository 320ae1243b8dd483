/*
 * Converts reflection data into CodeDOM: a method's name, return type, generic parameter names and
 * parameter list become a CodeMemberMethod. A type is also rendered as source text by a given
 * CodeDom provider.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Diagnostics.Contracts;
using System.Reflection;
using System.Security.Permissions;
using Bribevo.Linq;

namespace Bribevo.Reflection {
	public static class CodeDomHelper {

        public static CodeMemberMethod MethodInfoToCodeDom(MethodInfo methodInfo) {
            Contract.Requires<ArgumentNullException>(methodInfo != null);

            var result = new CodeMemberMethod();
			result.Name = methodInfo.Name;
			result.ReturnType = new CodeTypeReference(methodInfo.ReturnType);
			// Generic parameters are added by name only; their constraints are not carried over.
			if (methodInfo.IsGenericMethod) {
				methodInfo.GetGenericArguments().ForEach(arg => result.TypeParameters.Add(arg.Name));
			}
			// Each parameter keeps only its type and name.
			methodInfo.GetParameters().ForEach(param => {
				result.Parameters.Add(new CodeParameterDeclarationExpression {
					Type = new CodeTypeReference(param.ParameterType),
					Name = param.Name,
				});
			});
			return result;
		}

        [EnvironmentPermission(SecurityAction.Demand)]
		public static string GenericClassNameToString(Type type, CodeDomProvider provider) {
            Contract.Requires<ArgumentNullException>(provider != null);
             
            // The provider writes the type in its language's syntax, so a C# provider renders
            // List<int> as "System.Collections.Generic.List<int>".
            return provider.GetTypeOutput(new CodeTypeReference(type));
		}
	}
}
