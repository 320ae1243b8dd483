/*
 * Exception thrown when an instance of a type cannot be created; its message joins the localized
 * creation-failure text and the type's short name.
 */
using System;
using System.Runtime.Serialization;

namespace Bribevo.Automation {
	
	[Serializable]
	public class ObjectCreationException : Exception {

		public ObjectCreationException(Type type)
				: base(string.Format("{0} -- {1}", Bribevo.Messages.Error.E_CREATE_INSTANCE, type.Name)) {
		}
		protected ObjectCreationException(SerializationInfo info, StreamingContext context)
				: base(info, context) {
		}
	}
}
